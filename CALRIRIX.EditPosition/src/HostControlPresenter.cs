/*
 * Drives the position-editing screen: interactor events are copied into a private model, and a
 * change to the model's positions rebuilds the view's summary panel. By screen mode, that change
 * also creates close, delete or amend orders, registers them with the order handler and adds them
 * to the details control. When the interactor raises PlaceOrder, a strategy chosen by the same
 * screen mode submits through the order handler, or passes the orders to the view's cap check for
 * bet-input users. A screen mode change only updates the model, so the mode must be set before
 * positions arrive.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.AccountManagement.Accounts;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.EditPosition
{
    public class HostControlPresenter : IDisposable
    {
        /// <summary>
        /// Shared by every presenter instance; errors from order placement and account lookup are
        /// logged here rather than rethrown.
        /// </summary>
        private static readonly Logger _logger = new Logger(typeof (HostControlPresenter));

        /// <summary>
        /// Owned by the presenter and never exposed; its PropertyChanged is the only path by which
        /// interactor events reach UpdatePositionDetails.
        /// </summary>
        private readonly HostControlModel _model = new HostControlModel();

        private readonly IHostControlView _view;
        private readonly HostControlInteractor _interactor;

        private readonly IMultipleOrderHandler _orderHandler;
        private readonly IL2OrderManager _orderManager;
        private readonly IUserManager _userManager;
        private readonly IAccountDetailsService _accountDetailsService;

        /// <summary>
        /// Collaborators are stored as given. The model handler is attached before the interactor
        /// handlers, because every interactor event ends in a model setter that the model handler
        /// must observe.
        /// </summary>
        public HostControlPresenter(IHostControlView view, HostControlInteractor interactor, IMultipleOrderHandler orderHandler, IL2OrderManager orderManager, IUserManager userManager, IAccountDetailsService accountDetailsService)
        {
            _view = view;
            _interactor = interactor;
            _orderHandler = orderHandler;
            _orderManager = orderManager;
            _userManager = userManager;
            _accountDetailsService = accountDetailsService;

            _model.PropertyChanged += _model_PropertyChanged;
            _interactor.PositionChanged += _interactor_PositionChanged;
            _interactor.PositionListChanged += _interactor_PositionListChanged;
            _interactor.PositionsToCloseChanged += _interactor_PositionsToCloseChanged;
            _interactor.ScreenModeChanged += _interactor_ScreenModeChanged;

            _interactor.PlaceOrder += _interactor_PlaceOrder;
        }

        /// <summary>
        /// Runs when the host asks to proceed. Any exception from building or submitting orders is
        /// logged and swallowed. Afterwards, in close or delete mode, the proceed button is
        /// disabled whatever the outcome, while edit mode leaves it enabled.
        /// </summary>
        private void _interactor_PlaceOrder(object sender, EventArgs e)
        {
            // Without a details control there is nothing to validate or submit, and the button
            // state is left as it is.
            if (_view.DetailsControl == null)
                return;

            var tradable = _view.DetailsControl as ITradable;
            try
            {
                PlaceOrderCore(tradable);
            }
            catch(Exception ex)
            {
                _logger.Error(ex);
            }

            if (_model.ScreenMode == HostControl.EScreenMode.CLOSE_POSITION || _model.ScreenMode == HostControl.EScreenMode.DELETE_POSITION)
                _view.EnabledProceedBtn = false;
        }
        /// <summary>
        /// Orders are submitted only when the form validates. The strategy is picked from the
        /// screen mode at the moment of the click; for example, CLOSE_POSITION gives
        /// ClosePositionPlaceOrderStrategy. Any mode outside the three handled ones logs a warning
        /// and submits nothing.
        /// </summary>
        private void PlaceOrderCore(ITradable tradable)
        {
            if (tradable != null && tradable.ValidateForm())
            {
                _logger.Debug(string.Format("{0}.PlaceOrderCore - tradable is valid", this));
                var screenMode = _model.ScreenMode;
                PlaceOrderStrategy strategy;
                switch (screenMode)
                {
                    case HostControl.EScreenMode.CLOSE_POSITION:
                        strategy = new ClosePositionPlaceOrderStrategy(_view, _orderHandler, _userManager);
                        break;
                    case HostControl.EScreenMode.EDIT_STOP_LEVELS:
                        strategy = new EditPosStopsLimitsPlaceOrderStrategy(_view, _orderHandler, _userManager);
                        break;
                    case HostControl.EScreenMode.DELETE_POSITION:
                        strategy = new DeletePlaceOrderStrategy(_view, _orderHandler, _userManager);
                        break;
                    default:
                        _logger.Warn(string.Format("Screen mode {0} not supported", screenMode));
                        return;
                }
                _logger.Debug(string.Format("{0}.PlaceOrderCore - screenMode: {1}, strategy: {2} ", this, screenMode, strategy));
                // The tradable's OrderId is passed on, but only the stops-and-limits strategy uses
                // it, and only for a single order from a non-bet-input user.
                strategy.Execute(tradable.OrderId);
            }
            else
            {
                _logger.Info(string.Format("{0}.PlaceOrderCore - tradable is NULL or Invalid", this));
            }
        }

        private void _interactor_ScreenModeChanged(object sender, System.EventArgs<HostControl.EScreenMode> e)
        {
            _model.ScreenMode = e.Value;
        }

        private void _interactor_PositionsToCloseChanged(object sender, System.EventArgs<List<PositionDefinition>> e)
        {
            // A null list becomes an empty array, so UpdatePositionDetails can rely on Positions
            // never being null after any interactor event.
            _model.Positions = e.Value != null ? e.Value.ToArray() : new PositionDefinition[0];
        }

        private void _interactor_PositionListChanged(object sender, System.EventArgs<List<OpenPositionDefinition>> e)
        {
            _model.Positions = e.Value != null ? e.Value.ToArray() : new PositionDefinition[0];
        }

        private void _interactor_PositionChanged(object sender, System.EventArgs<PositionDefinition> e)
        {
            _model.Positions = e.Value != null ? new[] { e.Value } : new PositionDefinition[0];
        }

        /// <summary>
        /// Only a Positions change drives the view; a ScreenMode change alone updates nothing.
        /// </summary>
        private void _model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == HostControlModel.PositionsProperty)
            {
                UpdatePositionDetails();
            }
            else if (e.PropertyName == HostControlModel.ScreenModeProperty)
            {
            }
        }

        /// <summary>
        /// Fills the summary panel from the first position and sets up the details control for the
        /// current mode. With several positions the size shows the translated multiple label and
        /// the opened-at price and type are blank. With none, only the multiple flag is cleared and
        /// the rest of the view keeps its previous contents.
        /// </summary>
        private void UpdatePositionDetails()
        {
            _view.IsDetailsControlMultiple = _model.Positions.Length > 1;
            if (_model.Positions.Length == 0)
            {
                return;
            }
            var position = _model.Positions[0];
            decimal scalingFactor = (decimal) position.ScaleFactor;

            _view.SetTradeStatus(HostControl.ETradeStatus.EStatus_None, "");
            _view.SummaryPanelInstrument = position.Name;
            _view.SummaryPanelPeriod = position.Period;
            decimal quantity;
            // Parsed with the invariant culture and NumberStyles.Number, which accepts thousands
            // separators: a Quantity of "1,250" with Direction "Buy" is shown as "Buy 1250". If
            // parsing fails, the raw string follows the direction instead.
            if (decimal.TryParse(position.Quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out quantity))
            {
                _view.SummaryPanelPositionSize = _model.Positions.Length > 1 ? Translator.Instance.GetWord("ClosePosition_Multiple") : position.Direction + " " + quantity.ToString("G20");
            }
            else
            {
                _view.SummaryPanelPositionSize = _model.Positions.Length > 1 ? Translator.Instance.GetWord("ClosePosition_Multiple") : position.Direction + " " + position.Quantity;
            }
            
            if (_model.Positions.Length == 1)
            {
                InstrumentDefinitionClass instrument;
                // The instrument is looked up by symbol. Only an OTC instrument gets a formatted
                // price and a position type; any other result leaves the type blank.
                InstrumentDefinitionService.Instance.GetInstrument(position.Symbol, out instrument);
                var otc = instrument as InstrumentDefinitionOTC;
                double weighting;
                // If the downscaled price parses as a double, it is reformatted with the
                // instrument's own format specifier for that value; otherwise the downscaled
                // string is shown unchanged.
                if (otc != null && double.TryParse(Scaling.DownScaleStringPrice(position.Price, scalingFactor), out weighting))
                {
                    _view.SummaryPanelOpenedAt = weighting.ToString(otc.PriceFormatSpecifier(weighting));
                }
                else
                {
                    _view.SummaryPanelOpenedAt = Scaling.DownScaleStringPrice(position.Price, scalingFactor);
                }
                if (otc == null)
                {
                    _view.SummaryPanelPositionType = string.Empty;
                }
                else if (otc.IsBetting && otc.IsCFD)
                {
                    // An instrument that is both betting and CFD needs the account to decide the
                    // label, so the label is set in the lookup callback and may appear after this
                    // method returns. A betting account gives "Pts". A CFD account gives the
                    // shares label for a share and the contracts label otherwise. Any other
                    // account leaves the label blank.
                    _accountDetailsService.BeginAccountLookup(position.Account, ar =>
                    {
                        try
                        {
                            var accountDetails = _accountDetailsService.EndAccountLookup(ar);
                            if (accountDetails.IsBettingAccount)
                            {
                                _view.SummaryPanelPositionType = "Pts";
                            }
                            else if (accountDetails.IsCFDAccount && otc.IsCFD && otc.IsShare)
                            {
                                _view.SummaryPanelPositionType = Translator.Instance.GetWord("ClosePosition_Shrs");
                            }
                            else if (accountDetails.IsCFDAccount)
                            {
                                _view.SummaryPanelPositionType = Translator.Instance.GetWord("Contracts");
                            }
                            else
                            {
                                _view.SummaryPanelPositionType = string.Empty;
                            }
                        }
                        catch (IdentifierNotFoundException ex)
                        {
                            // Only an unknown account is handled here: the label is cleared and
                            // the failure logged; other exceptions from EndAccountLookup are not
                            // caught in this callback.
                            _view.SummaryPanelPositionType = string.Empty;
                            _logger.Error("Failed to update position type in the close position summary window.", ex);
                        }
                    }, null);
                }
                else if (otc.IsBetting)
                {
                    // Without the dual flag, the label comes from the instrument alone in the same
                    // order: betting first, then CFD share, then CFD.
                    _view.SummaryPanelPositionType = "Pts";
                }
                else if (otc.IsCFD && otc.IsShare)
                {
                    _view.SummaryPanelPositionType = Translator.Instance.GetWord("ClosePosition_Shrs");
                }
                else if (otc.IsCFD)
                {
                    _view.SummaryPanelPositionType = Translator.Instance.GetWord("Contracts");
                }
                else _view.SummaryPanelPositionType = string.Empty;
            }
            else
            {
                _view.SummaryPanelOpenedAt = "";
                _view.SummaryPanelPositionType = "";
            }
            _view.Symbol = position.Symbol;

            // Each mode sets the title, and builds orders only if the details control has the
            // matching type. A mode outside the three throws NotSupportedException back to whoever
            // set Positions, so ScreenMode must be set first.
            HostControl.EScreenMode mode = _model.ScreenMode;
            switch (mode)
            {
                case HostControl.EScreenMode.EDIT_STOP_LEVELS:
                    _view.Title = Translator.Instance.GetWord("ClosePosition_EditStopsLimits");
                    var sl = _view.DetailsControl as StopsAndLimits;
                    if (sl != null)
                        SetupDetailsControl(sl);
                    break;
                case HostControl.EScreenMode.DELETE_POSITION:
                    _view.Title = "Delete Position";
                    var delete = _view.DetailsControl as DeletePosition;
                    if (delete != null)
                        SetupDetailsControl(delete);
                    break;
                case HostControl.EScreenMode.CLOSE_POSITION:
                    _view.Title = Translator.Instance.GetWord("ClosePosition_ClosePos");
                    var closePosition = _view.DetailsControl as ClosePosition;
                    if (closePosition != null)
                        SetupDetailsControl(closePosition);
                    break;
                default:
                    throw new NotSupportedException(mode.ToString());
            }
        }

        /// <summary>
        /// For each position, asks the order manager for a close order, registers it with the order
        /// handler against its source position, and adds the same object to the control.
        /// </summary>
        private void SetupDetailsControl(ClosePosition ctrl)
        {
            foreach (var pos in _model.Positions)
            {
                var closePosition = _orderManager.CloseOrder(pos) as L2ClosePosition;
                _orderHandler.AddOrder(pos, closePosition);
                ctrl.AddPosition(closePosition);
            }
        }

        /// <summary>
        /// Same flow as the close case, using delete orders from the order manager.
        /// </summary>
        private void SetupDetailsControl(DeletePosition ctrl)
        {
            foreach (var pos in _model.Positions)
            {
                var deletePosition = _orderManager.DeleteOrder(pos) as L2DeletePosition;
                _orderHandler.AddOrder(pos, deletePosition);
                ctrl.AddPosition(deletePosition);
            }
        }

        /// <summary>
        /// Wires the form's OnSetAccount to the control, then creates an amend order per position,
        /// keeping only those that are L2AmendOpenPosition. More than one goes into OrderList;
        /// exactly one goes into Order, the property EditPosStopsLimitsPlaceOrderStrategy checks
        /// first.
        /// </summary>
        private void SetupDetailsControl(StopsAndLimits ctrl)
        {
            _view.EditPositionForm.OnSetAccount += ctrl.SetAccount;
            var list = new List<L2AmendOpenPosition>();
            foreach (var pos in _model.Positions)
            {
                var editstop = _orderManager.AmendOrder(pos) as L2AmendOpenPosition;
                if (editstop != null)
                {
                    list.Add(editstop);
                    _orderHandler.AddOrder(pos, editstop);
                }
            }
            if (list.Count > 1)
            {
                ctrl.OrderList = list;
            }
            else
            {
                ctrl.Order = list[0];
            }
        }

        /// <summary>
        /// Base for the three submission paths; a strategy is built on each click, so it reads the
        /// details control as it is at that moment.
        /// </summary>
        private abstract class PlaceOrderStrategy
        {
            protected readonly IHostControlView _view;
            protected readonly IMultipleOrderHandler _orderHandler;
            protected readonly IUserManager _userManager;

            protected abstract IL2Position[] GetPositions();
            public abstract void Execute(string orderId = null);

            protected PlaceOrderStrategy(IHostControlView view, IMultipleOrderHandler orderHandler, IUserManager userManager)
            {
                _view = view;
                _orderHandler = orderHandler;
                _userManager = userManager;
            }

        }

        private class ClosePositionPlaceOrderStrategy : PlaceOrderStrategy
        {
            private readonly ClosePosition _closePosition;
            protected override IL2Position[] GetPositions()
            {
                IL2Position[] positions = _closePosition.ClosePositions.ToArray();
                return positions;
            }

            public ClosePositionPlaceOrderStrategy(IHostControlView view, IMultipleOrderHandler orderHandler, IUserManager userManager)
                : base(view, orderHandler, userManager)
            {
                _closePosition = _view.DetailsControl as ClosePosition;
            }

            /// <summary>
            /// Branches on how many close orders the control holds; zero submits nothing. In both
            /// paths a bet-input user gets the view's cap check with the orders instead of
            /// immediate placement. Any other user has the handler place orders with a null order
            /// id.
            /// </summary>
            public override void Execute(string orderId)
            {
                if (_closePosition != null)
                {
                    var positions = GetPositions();
                    if (positions.Length == 1)
                    {
                        ExecuteOnePosition(positions[0]);
                    }
                    else if (positions.Length > 1)
                    {
                        ExecuteMultiplePositions(positions);
                    }
                }
                else
                {
                    Logger.LogInfo(string.Format("{0}.Execute - _closePosition is NULL", this));
                }
            }

            private void ExecuteOnePosition(IL2Position position)
            {
                var order = new List<IL2Position>();
                order.Add(position);
                // The single order is wrapped in a list, so the cap check receives a collection in
                // both paths.
                if (_userManager.BetInputUser)
                {
                    _view.SetUpCapCheck(order);
                }
                else
                {
                    _orderHandler.PlaceOrders(null);
                }
            }
            private void ExecuteMultiplePositions(IL2Position[] positions)
            {
                if (_userManager.BetInputUser)
                {
                    _view.SetUpCapCheck(positions);
                }
                else
                {
                    _orderHandler.PlaceOrders(null);
                }
            }
        }
        /// <summary>
        /// Submits amended stops and limits; unlike closing, a single order from a non-bet-input
        /// user is placed using the tradable's order id.
        /// </summary>
        private class EditPosStopsLimitsPlaceOrderStrategy : PlaceOrderStrategy
        {
            private readonly StopsAndLimits _stopsAndLimits;

            public EditPosStopsLimitsPlaceOrderStrategy(IHostControlView view, IMultipleOrderHandler handler, IUserManager userManager)
                : base(view, handler, userManager)
            {
                _stopsAndLimits = view.DetailsControl as StopsAndLimits;
            }

            protected override IL2Position[] GetPositions()
            {
                var positions = _stopsAndLimits.Order != null ?
                    new IL2Position[] { _stopsAndLimits.Order } :
                    _stopsAndLimits.OrderList.ToArray();
                return positions;
            }

            public override void Execute(string orderId = null)
            {
                if (_stopsAndLimits != null)
                {
                    var positions = GetPositions();
                    if (positions.Length == 1)
                    {
                        ExecuteOnePosition(positions[0], orderId);
                    }
                    else if (positions.Length > 1)
                    {
                        ExecuteMultiplePositions(positions);
                    }
                }
            }
            private void ExecuteOnePosition(IL2Position position, string orderId)
            {
                if (_userManager.BetInputUser)
                {
                    var order = new List<IL2Position>();
                    order.Add(position);
                    _view.SetUpCapCheck(order);
                }
                else
                {
                    _orderHandler.PlaceOrders(orderId);
                }
            }
            private void ExecuteMultiplePositions(IL2Position[] positions)
            {
                if (_userManager.BetInputUser)
                {
                    _view.SetUpCapCheck(positions);
                }
                else
                {
                    _orderHandler.PlaceOrders(null);
                }
            }
        }
        /// <summary>
        /// Submits delete orders with no branching on the number of positions and no cap check,
        /// regardless of BetInputUser.
        /// </summary>
        private class DeletePlaceOrderStrategy : PlaceOrderStrategy
        {
            public DeletePlaceOrderStrategy(IHostControlView view, IMultipleOrderHandler orderHandler,
                                            IUserManager userManager)
                : base(view, orderHandler, userManager) { }

            protected override IL2Position[] GetPositions()
            {
                throw new NotSupportedException();
            }

            public override void Execute(string orderId)
            {
                //since delete position confirmation should be just a click on proceed
                _view.TradeStatusProcessing(HostControl.ETradeStatus.EStatus_Processing, null);

                // The view is given the DeletePosition control, or null if the control is another
                // type, before the handler places the orders.
                _view.SetDeleteReason(_view.DetailsControl as DeletePosition);

                _orderHandler.PlaceOrders(null);
            }
        }

        /// <summary>
        /// Disposing the presenter also disposes the user manager passed to its constructor, so
        /// that instance must not be used afterwards. The model, view, interactor and other
        /// services are left as they are.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool _disposed;
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_userManager != null)
                    _userManager.Dispose();
            }

            _disposed = true;
        }
    }
}
