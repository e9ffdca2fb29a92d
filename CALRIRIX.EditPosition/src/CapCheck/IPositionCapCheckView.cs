/*
 * Contract for a cap-check view that the caller places and sizes, fills with positions and a check
 * result, then shows.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business;
using System.Drawing;

namespace CALRIRIX.EditPosition.CapCheck
{
    public interface IPositionCapCheckView
    {
        void Dispose();

		Point Location { set; }
        int Width { get; set; }
        int Height { get; set; }

        void Show();
        void Hide();
        void SetCapCheckData(IList<IL2Position> positions, CALRIRIX.Business.OrderManager.ICapCheckResult result);

        /// <summary>
        /// The bool payload tells whether the deal was accepted or declined.
        /// </summary>
        event EventHandler<EventArgs<bool>> OnDealAcceptedOrDeclined;
        
    }
}
