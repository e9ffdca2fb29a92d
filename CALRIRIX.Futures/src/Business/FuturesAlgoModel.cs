/*
 * Holds the inputs of a futures algorithmic order form and turns them into a neutral-urgency order
 * sent through an owned AlgorithmicOrderService. Callers fill state through the properties or
 * SetState, check it with VerifyState, then call Submit. Submit resolves the strategy for the
 * instrument's exchange, converts the urgency text and builds the order via ConstructOrder. Status
 * changes raised by the service are re-raised from this model with the model as sender, and
 * Dispose detaches and disposes the service.
 */
using System;
using System.ComponentModel;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.Algos.AlgoOrders;
using CALRIRIX.Business.Algos.AlgoOrders.NeutralAlgos;
using CALRIRIX.Business.Algos.Enumerations;
using CALRIRIX.Business.Algos.Market;
using CALRIRIX.Business.Algos.OrderService;
using CALRIRIX.Business.Algos.StrategyService;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.Futures.Business
{
    public class FuturesAlgoModel
    {
        private TradeDirection _direction = TradeDirection.None;
        /// <summary>
        /// Created with the model and subscribed in the constructor; Dispose is where it is
        /// released.
        /// </summary>
        private readonly AlgorithmicOrderService _algoOrder = new();

        public FuturesAlgoModel()
        {
            this._algoOrder.OrderStatusChanged += AlgoOrderOnOrderStatusChanged;
        }

        public event EventHandler<OrderStatusChangedEventArgs> OrderStatusChanged;
        /// <summary>
        /// Index 0, "Not Set", is the placeholder value: Reset assigns it and VerifyState treats it
        /// as a missing urgency.
        /// </summary>
        public BindingList<string> BindingListUrgencyLevels { get; set; } = new BindingList<string>
        {
            "Not Set", "Low", "Medium", "High"
        };
        public InstrumentDefinitionClass Instrument { get; internal set; }
        public decimal Volume { get; set; }
        public string Urgency { get; set; }

        public TradeDirection Direction
        {
            get => this._direction;
            set => this._direction = value;
        }

        public string BreachPercent { get; set; }

        public IAllocationIdentifier AccountSelection { get; set; }


        /// <summary>
        /// Instrument must be set first, since its Exchange is read before anything else; after
        /// Reset it is null. The order type here is always Unconstrained.
        /// </summary>
        internal void Submit()
        {
            var strategy = AlgorithmicStrategyService.GetStrategyByType(Instrument.Exchange, AlgorithmicStrategyType.NeutralUrgency);

            var urgency = NeutralUrgencyOrder.ConvertStringToAlgoUrgency(this.Urgency);
            var order = ConstructOrder(strategy, this.BreachPercent, urgency, this.AccountSelection, this.Instrument, this.Direction, this.Volume, AlgorithmicOrderType.Unconstrained);

            this._algoOrder.SendOrder(order);
        }

        /// <summary>
        /// Builds the order without sending it, copying each argument onto a new
        /// NeutralUrgencyOrder; the breach percentage is passed as text together with the urgency.
        /// </summary>
        public static NeutralUrgencyOrder ConstructOrder(AlgorithmicStrategy strat, string breachPct, BreachUrgencyValueType urgency, IAllocationIdentifier account,
                                                        InstrumentDefinitionClass instrument, TradeDirection direction, decimal vol, AlgorithmicOrderType orderType)
        {
            NeutralUrgencyOrder order = new();
            order.SetStrategy(strat);
            order.SetUrgency(urgency, breachPct);
            order.Instrument = instrument;
            order.Direction = direction;
            order.Size = vol;
            order.SelectedIdentifier = account;
            order.OrderType = orderType;
            return order;
        }

        private void AlgoOrderOnOrderStatusChanged(object? sender, OrderStatusChangedEventArgs e)
        {
            OnOrderStatusChanged(e);
        }

        /// <summary>
        /// Volume is left unchanged. BreachPercent becomes "0", which passes VerifyState's empty
        /// check, while the "Not Set" urgency fails it.
        /// </summary>
        public void Reset()
        {
            this.Direction = TradeDirection.None;
            this.Instrument = null;
            this.Urgency = this.BindingListUrgencyLevels[0];
            this.BreachPercent = "0";
            this.AccountSelection = null;
        }

        public void SetState(TradeDirection direction, decimal volume, string urgency, string breachPcnt, IAllocationIdentifier account)
        {
            this.Direction = direction;
            this.Volume = volume;
            this.Urgency = urgency;
            this.BreachPercent = breachPcnt;
            this.AccountSelection = account;
        }

        /// <summary>
        /// Starts from all-true flags and clears one per failed rule; for example Volume 0, Urgency
        /// "Not Set" and BreachPercent "" give false for Volume, Urgency and BreachPercent, with
        /// Price still true, since Price is never cleared here.
        /// </summary>
        internal FuturesAlgoVerifyResults VerifyState()
        {
            FuturesAlgoVerifyResults results = new();
            if (this.Volume == decimal.Zero)
                results.Volume = false;

            if (this.Urgency == this.BindingListUrgencyLevels[0])
                results.Urgency = false;

            if (string.IsNullOrEmpty(this.BreachPercent))
                results.BreachPercent = false;

            return results;
        }

        internal void Dispose()
        {
            // Unsubscribes before disposing so the service keeps no reference back to this model.
            this._algoOrder.OrderStatusChanged -= AlgoOrderOnOrderStatusChanged;
            this._algoOrder.Dispose();
        }

        protected virtual void OnOrderStatusChanged(OrderStatusChangedEventArgs e)
        {
            OrderStatusChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Each flag is true when its field passed; the constructor starts all four at true.
    /// </summary>
    class FuturesAlgoVerifyResults
    {
        public FuturesAlgoVerifyResults()
        {
            Price = true;
            Volume = true;
            Urgency = true;
            BreachPercent = true;
        }

        public bool Price { get; internal set; }
        public bool Volume { get; internal set; }
        public bool Urgency { get; internal set; }
        public bool BreachPercent { get; internal set; }
    }
}
