/*
 * Holds the positions for a CAP check and raises PropertyChanged under the name "Positions"
 * whenever the list is assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CALRIRIX.Business;

namespace CALRIRIX.EditPosition.CapCheck
{
    public class PositionCapCheckModel:INotifyPropertyChanged
    {
        private IList<IL2Position> _positions;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subscribers can compare PropertyName against this value.
        /// </summary>
        public static string PositionsProperty
        {
            get { return "Positions"; }
        }
        
        public IList<IL2Position> Positions
        {
            get { return _positions; }
            set
            {
                _positions = value;
                // Raised on every assignment, even when the same list or null is assigned again.
                OnPropertyChanged(PositionsProperty);
            }
        }
        
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
