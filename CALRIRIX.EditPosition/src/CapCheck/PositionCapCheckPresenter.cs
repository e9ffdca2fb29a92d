/*
 * Sends a cap check request for a list of positions and shows the result in a view. The
 * constructor stores the positions in the model, builds a cap check service that calls back into
 * this presenter, and sends the request at once. When a result comes back, the stored positions
 * and that result go to the view together. Disposing the presenter disposes the service it holds.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.Positions;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.EditPosition.CapCheck
{
    public class PositionCapCheckPresenter : Component
    {
        private readonly IPositionCapCheckView _view;
        private readonly PositionCapCheckModel _model = new PositionCapCheckModel();
        private CapCheckServiceBase _capCheckService;
        private bool _disposed;

        /// <summary>
        /// The request is sent during construction, so no separate start call is needed.
        /// </summary>
        public PositionCapCheckPresenter(IPositionCapCheckView view, IList<IL2Position> positions)
        {
            _view = view;
            _model.Positions = positions;

            var capCheckService = CreateCapCheckService(_model.Positions);
            capCheckService.SendCapCheckRequest();
        }

        private CapCheckServiceBase CreateCapCheckService(IList<IL2Position> positions)
        {
            // The previous service is disposed before it is replaced, so the presenter holds only
            // one service.
            if (_capCheckService != null)
            {
                _capCheckService.Dispose();
            }

            _capCheckService = new PositionCapCheckService(positions, new TwoParamsDelegate<object, ICapCheckResult>(OnCapCheckReceived));
            return _capCheckService;
        }

        /// <summary>
        /// The view gets the positions kept in the model; the sender is not used.
        /// </summary>
        private void OnCapCheckReceived(object sender, ICapCheckResult result)
        {
            _view.SetCapCheckData(_model.Positions, result);
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls release the service at most once.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_capCheckService != null)
                    {
                        _capCheckService.Dispose();
                        _capCheckService = null;
                    }
                }

                _disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
