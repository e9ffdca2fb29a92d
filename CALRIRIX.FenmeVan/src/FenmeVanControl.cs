/*
 * Hosts a single-instrument trading panel. Given plugin parameters, it registers the symbol for
 * definition updates and level-1 prices, shows best bid, best ask and their volumes in the price
 * bar, and passes the definition to the price panel, the depth grid and the bid/ask strip. It also
 * hosts a deal ticket built by a factory beneath an expandable section. Definition and price
 * callbacks store their latest data under a lock and queue a repaint on the UI thread with
 * BeginInvoke, which relies on the handle made in the constructor. Layout is kept by hand: each
 * section that expands or contracts moves the controls below it and changes Height by the hidden
 * control's height, so every shift must be paired with its opposite.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.Business;
using CALRIRIX.Business.Pricing;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
namespace CALRIRIX.FenmeVan
{
    public partial class FenmeVanControl : UserControl
	{
		#region Fields

		//routing 
        private InstrumentDefinition_Handler _handler = new InstrumentDefinition_Handler();
        /// <summary>
        /// Level-1 price source. Its callback is _Level1PriceUpdates, and it is disposed in
        /// Clearup.
        /// </summary>
        private PriceHandlerL1 _PricingL1 = null;
        private AccountManager _AccountMan = AccountManager.Instance;
		/// <summary>
		/// Holds either FenmeVanPluginParameters or EditFenmeVanPluginParameters. With the latter,
		/// UpdateDealTicket builds the ticket from that order instead of from the instrument
		/// definition.
		/// </summary>
		private PluginParameters _parameters = null;
        private CALRIRIX.Business.InstrumentDefinitionClass _Definition = null;
        /// <summary>
        /// The last level-1 update accepted for display. It is read and written only under
        /// _Level1PadLock, together with m_bValid.
        /// </summary>
        private PriceUpdateL1 _latestUpdate;
		private bool disposed = false;

        private CALRIRIX.CommonControls.L2PriceBar Touch;
        private DealTicketControl _dtcontrol;

        /// <summary>
        /// Pending definition update, merged across events until UpdateDefinition takes it. It is
        /// guarded by _DefPadLock.
        /// </summary>
        private InstrumentDefinitionUpdate _DefUpdate = null;
        private object _DefPadLock = new object();

        /// <summary>
        /// False means the price bar does not yet show _latestUpdate. UpdateLevel1 repaints only
        /// while this is false and then sets it, so repaint calls queued after the first one do
        /// nothing.
        /// </summary>
        private bool m_bValid = false;
        private object _Level1PadLock = new object();
        /// <summary>
        /// Window state last seen by FXControl_Resize, so that only changes trigger work.
        /// </summary>
        FormWindowState m_prevWindowState = FormWindowState.Normal;
		#endregion

		#region Constructors and Destructors
		public FenmeVanControl()
		{        
			InitializeComponent();

            // The handle is made here, so that definitions arriving before the window shows are
            // marshalled onto this thread.
            this.CreateHandle();
            // Definition updates, depth double clicks, account updates and strip clicks are all
            // wired before any instrument is set.
            _handler.InstrumentUpdateEvent += _handler_InstrumentUpdateEvent;
            this.marketDepthGrid.DoubleClickDepth_Event += new CALRIRIX.GeneralFunctionLibrary.Delegates.TwoParamsDelegate<List<PriceDepthItem>, string>(marketDepthGrid_DoubleClickDepth_Event);

            _AccountMan.UpdateEvent += new CALRIRIX.GeneralFunctionLibrary.Delegates.SingleParamDelegate<CALRIRIX.GeneralFunctionLibrary.IUpdate>(_AccountMan_UpdateEvent);
			this.bidAskStrip1.AskClick += new MethodInvoker(bidAskStrip1_AskClick);
			this.bidAskStrip1.BidClick += new MethodInvoker(bidAskStrip1_BidClick);

			// The strip reports to the same order status control that each deal ticket is given in
			// UpdateDealTicket.
			this.bidAskStrip1.OrderStatus = OrderStatus;

			if( this.bidAskStrip1.OneClickEnabled == false )
			{
				this.toolStripComboBox1.Enabled = false;
			}

			// The designer lays controls out as if the depth grid were shown, so a contracted
			// start pulls the lower controls up by the grid's height. With a 155-pixel grid,
			// sectionDealTicket moves from 301 to 146, OrderStatus from 319 to 164, and Height
			// from 341 to 186.
			if( this.SectionDepth.ExpandState == SectionControl.State.Contracted )
			{
				this.sectionDealTicket.Top -= MarketDepthHeight;
				this.OrderStatus.Top -= MarketDepthHeight;
                if (this.DealTicketControl != null) this.DealTicketControl.Top -= MarketDepthHeight; ;
				this.Height -= MarketDepthHeight;
			}

			// No deal ticket exists yet, so DealTicketHeight is 0 and this step changes nothing
			// here. UpdateControlPosition adds the ticket's height later, and only when the
			// section is expanded.
			if( this.sectionDealTicket.ExpandState == SectionControl.State.Contracted )
			{
				this.OrderStatus.Top -= DealTicketHeight;
				this.Height -= DealTicketHeight;
			}
            // The level-1 handler is created only after the layout is set. Its callback is
            // _Level1PriceUpdates.
            _PricingL1 = new PriceHandlerL1(new L1PriceUpdateDelegate(_Level1PriceUpdates));


		}

        void _AccountMan_UpdateEvent(GeneralFunctionLibrary.IUpdate param)
        {
            
        }

        /// <summary>
        /// An empty list does nothing. If the column name contains "Volume", the volumes of all
        /// passed rows are summed and the last row's price is used; otherwise only the last row's
        /// price and volume are used. For example, rows (1.2500, 10) and (1.2501, 5) give price
        /// 1.2501 and quantity 15 from a Volume column, but 1.2501 and 5 from any other column. The
        /// ticket section is opened before the values are written.
        /// </summary>
        void marketDepthGrid_DoubleClickDepth_Event(List<PriceDepthItem> param1, string param2)
        {
            if (param1.Count > 0)
            {
                double price = 0;
                long qty = 0;

                if (param2.Contains("Volume"))
                {
                    foreach (PriceDepthItem item in param1)
                    {
                        price = item.Price;
                        qty += item.Volume;
                    }
                }
                else
                {
                    PriceDepthItem item = param1[param1.Count - 1];

                    price = item.Price;
                    qty = item.Volume;
                }

                if ((this.sectionDealTicket.ExpandState == CALRIRIX.CommonControls.SectionControl.State.Contracted))
                {
                    this.sectionDealTicket.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
                }
                // The ticket takes the level's price and the quantity worked out above.
                ILimitPrice ticket = this.DealTicket as ILimitPrice;
                if (ticket != null)
                {
                    // The price is passed as text formatted by the instrument definition, and the
                    // quantity is set through the concrete DealTicket type.
                    ticket.LimitPrice = _Definition.FormatPriceAsString(price);
                    ((DealTickets.DealTicket)ticket).Quantity = qty;
                }

            }
        }

		#endregion

		#region Interfaces

		/// <summary>
		/// Returns an empty string while no instrument is loaded. RenderInstrumentDefinition uses
		/// this as the parent form's caption.
		/// </summary>
		public string InstrumentName
		{
			get
			{
                if (_Definition != null)
			    {
                    return _Definition.Name;
                }
                else
                    return "";
			}
		}

		public PluginParameters PluginParam
		{
			set
			{
				// Only FenmeVanPluginParameters, including subclasses, are accepted. Any other
				// value, or null, is ignored and leaves the current instrument in place.
				FenmeVanPluginParameters param = value as FenmeVanPluginParameters;
				if (param != null)
				{
                    this.RemoveInstrument();
                    _parameters = value;
					InitControl();
				}
			}
			get
			{
                return _parameters;
			}
		}

		/// <summary>
		/// Null when _parameters is not a FenmeVanPluginParameters.
		/// </summary>
		internal FenmeVanPluginParameters FenmeVanPluginParam
		{
			get
			{
                return _parameters as FenmeVanPluginParameters;
			}
		}
		#endregion

		#region Plugin controller
        /// <summary>
        /// Drops any current instrument and registers the symbol with the definition handler. If a
        /// definition comes back at once, level-1 interest is taken immediately. The depth grid,
        /// deal ticket and strip then receive the definition, which may still be null until the
        /// handler's update event supplies it through RenderInstrumentDefinition.
        /// </summary>
        private void InitControl()
        {
            this.RemoveInstrument();

            _Definition = _handler.AddInstrument(FenmeVanPluginParam.Symbol);

            if (_Definition != null)
            {
                this.GetInstrumentDefinitionSnapshot();
            }
            
            marketDepthGrid.Instrument = _Definition;


            this.UpdateDealTicket();

            this.bidAskStrip1.Instrument = _Definition;
        }
        /// <summary>
        /// Called from Dispose, and the disposed flag makes it run once. Instrument interest is
        /// removed before _handler is disposed and nulled, because RemoveInstrument uses both
        /// _handler and _PricingL1.
        /// </summary>
        protected void Clearup(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;

                RemoveInstrument();
                 
                 _handler.Dispose();
               
                _handler = null;

                _PricingL1.Dispose();
			}
			
		}

        /// <summary>
        /// Requires a non-null _Definition. Whatever AddInterest returns becomes _latestUpdate and
        /// is marked as not yet shown. The repaint is queued with BeginInvoke when called off the
        /// UI thread and runs directly otherwise.
        /// </summary>
        void GetInstrumentDefinitionSnapshot()
        {

            lock (_Level1PadLock)
            {
                _latestUpdate = _PricingL1.AddInterest(_Definition.Symbol, _Definition.SymbolSfx);
                m_bValid = false;
            }

            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(UpdateLevel1));
            }
            else
            {
                UpdateLevel1();
            }
            pricepanel.Instrument = _Definition;
        }
        /// <summary>
        /// Detaches every view from the instrument. It clears the grid and panel, drops level-1
        /// interest and all handler instruments, then nulls the stored quote. The final
        /// UpdateLevel1 call therefore writes empty strings into the price bar.
        /// </summary>
        void RemoveInstrument()
        {

            
            marketDepthGrid.Instrument = null;

            pricepanel.Instrument = null;



            if (_Definition != null)
            {
                _PricingL1.RemoveInterest(_Definition.Symbol);
            }
            _handler.ClearInstruments();
            _Definition = null;
            lock (_Level1PadLock)
            {
                _latestUpdate = null;
                m_bValid = false;
            }
            UpdateLevel1();

        }

        /// <summary>
        /// An incoming update is merged into the pending one when Merge accepts it; otherwise it
        /// replaces the pending one, which becomes null if it is not an InstrumentDefinitionUpdate.
        /// Several events that arrive before the UI thread runs lead to a single render, because
        /// UpdateDefinition takes and clears the pending update and later queued calls find null.
        /// </summary>
        private void _handler_InstrumentUpdateEvent(CALRIRIX.GeneralFunctionLibrary.IUpdate Update)
        {


            lock (_DefPadLock)
            {
                if (_DefUpdate == null || !_DefUpdate.Merge(Update))
                {
                    _DefUpdate = Update as InstrumentDefinitionUpdate;
                }
            }

            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(UpdateDefinition));
            }
            else
            {
                UpdateDefinition();
            }
        }

        /// <summary>
        /// Only the last update in the batch is compared, so the batch must not be empty. A repaint
        /// is queued only when best bid, best ask or either volume differs from the held update; a
        /// batch that changes only other fields causes no repaint.
        /// </summary>
        private void _Level1PriceUpdates(List<PriceUpdateL1> Updates)
        {
            bool bUpdate = false;
            PriceUpdateL1 Last = Updates[Updates.Count - 1];
            


            lock (_Level1PadLock)
            {
                if (_latestUpdate == null
                    || _latestUpdate.L1.BestBid != Last.L1.BestBid
                    || _latestUpdate.L1.BestAsk != Last.L1.BestAsk
                    || _latestUpdate.L1.BestBidVolume != Last.L1.BestBidVolume
                    || _latestUpdate.L1.BestAskVolume != Last.L1.BestAskVolume		
                    )
                {
                    _latestUpdate = Last;
                    m_bValid = false;
                    bUpdate = true;
                }
            }
            if (bUpdate)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(UpdateLevel1));
                }
                else
                {
                    UpdateLevel1();
                }
            }
        }

        /// <summary>
        /// Holds the level-1 lock while writing to the price bar, so the quote cannot change
        /// partway through. The best bid fills the Sell side and the best ask fills the Buy side.
        /// </summary>
        void UpdateLevel1()
        { 

            lock (_Level1PadLock)
            {
                if (!m_bValid)
                {
                    if (_latestUpdate != null && _Definition != null)
                    {
                        this.Touch.SellText = _Definition.FormatPriceAsString(_latestUpdate.L1.BestBid);
                        this.Touch.BuyText = _Definition.FormatPriceAsString(_latestUpdate.L1.BestAsk);
                        this.Touch.SellQty = _latestUpdate.L1.BestBidVolume.ToString();
                        this.Touch.BuyQty = _latestUpdate.L1.BestAskVolume.ToString();

                    }
                    else
                    {
                        this.Touch.SellText = "";
                        this.Touch.BuyText = "";
                        this.Touch.SellQty = "";
                        this.Touch.BuyQty = "";
                    }
                    m_bValid = true;
                }
            }
        }

        /// <summary>
        /// Must run on the UI thread, which is why it throws otherwise. The pending update is taken
        /// and cleared under the lock, and rendering happens outside the lock.
        /// </summary>
        void UpdateDefinition()
        {
            if (this.InvokeRequired)
                throw new System.InvalidOperationException("Must invoke this method");

            InstrumentDefinitionUpdate Update = null;

            lock (_DefPadLock)
            {
                Update = _DefUpdate;
                _DefUpdate = null;
            }

            if (Update != null)
            {
                this.RenderInstrumentDefinition(Update);
            }


        }

        /// <summary>
        /// A deleted definition removes the instrument. Otherwise the update's tags are scanned and
        /// only FixTag.Symbol triggers work. That tag replaces _Definition, rebuilds the deal
        /// ticket, takes level-1 interest, and points every child view and the form caption at the
        /// new definition.
        /// </summary>
        void RenderInstrumentDefinition(InstrumentDefinitionUpdate Update)
        {
            if (Update.Deleted)
            {
                RemoveInstrument();
            }
            else
            {
                foreach (CALRIRIX.GeneralFunctionLibrary.Fix.FixTag t in Update)
                {
                    switch (t)
                    {
                        case CALRIRIX.GeneralFunctionLibrary.Fix.FixTag.Symbol:
                            _Definition = Update.Instrument;
                            UpdateDealTicket();
                            GetInstrumentDefinitionSnapshot();
                            this.bidAskStrip1.Instrument = _Definition;
                            pricepanel.Instrument = _Definition;
                            marketDepthGrid.Instrument = _Definition;
                            if (this.ParentForm != null) this.ParentForm.Text = InstrumentName;
                            break;
                        default:
                            break;
                    }
                }
            }



        }

		#endregion

		#region Controls Events
		private void FenmeVanControl_Load(object sender, EventArgs e)
		{
            
		}

		/// <summary>
		/// Uses the depth grid's height as the shift. Collapsing moves the deal ticket section,
		/// order status and ticket up and shrinks the control; expanding reverses this. The grid's
		/// visibility is toggled rather than set from e.Expanded, so it stays in step only while
		/// events alternate.
		/// </summary>
		private void SectionDepth_ExpansionChanged(object sender, SectionClickedEventArgs e)
		{
           

			if( e.Expanded == false )
			{
				this.sectionDealTicket.Top -= MarketDepthHeight;
				this.OrderStatus.Top -= MarketDepthHeight;
                if (this.DealTicketControl != null) this.DealTicketControl.Top -= MarketDepthHeight;
				this.Height -= MarketDepthHeight;


			}
			else
			{
				this.sectionDealTicket.Top += MarketDepthHeight;
				this.OrderStatus.Top += MarketDepthHeight;
                if (this.DealTicketControl != null) this.DealTicketControl.Top += MarketDepthHeight;
				this.Height += MarketDepthHeight;
			}

			marketDepthGrid.Visible = !marketDepthGrid.Visible;
     
			this.Refresh();
		}
		
		/// <summary>
		/// Shifts by the ticket's current height, which is 0 when no ticket exists. The ticket's
		/// visibility is toggled, so it relies on expand and contract events alternating, as in the
		/// depth section.
		/// </summary>
		private void sectionDealTicket_ExpansionChanged(object sender, SectionClickedEventArgs e)
		{

			if( e.Expanded == false )
			{
				this.OrderStatus.Top -= DealTicketHeight;
				this.Height -= DealTicketHeight;
			}
			else
			{
				this.OrderStatus.Top += DealTicketHeight;
				this.Height += DealTicketHeight;
			}

            if (this.DealTicketControl != null) this.DealTicketControl.Visible = !this.DealTicketControl.Visible; ;

            this.Refresh();
		}

		private void OrderStatus_SizeChanged(object sender, EventArgs e)
		{
			UpdateOrderReportExpansion();
		}

		/// <summary>
		/// Acts only when the parent form's WindowState differs from the last one seen.
		/// ProcessResize is queued with BeginInvoke, any exception from queuing is swallowed, and
		/// the new state is still recorded.
		/// </summary>
		public void FXControl_Resize(object sender, EventArgs e)
		{
            if (this.ParentForm != null)
            {
                if (this.m_prevWindowState != this.ParentForm.WindowState)
                {
                    try
                    {
                        this.BeginInvoke(new MethodInvoker(ProcessResize));
                    }
                    catch { }
                    m_prevWindowState = this.ParentForm.WindowState;
                }
            }
		}

		private void ProcessResize()
		{
			if(this.ParentForm.WindowState == FormWindowState.Minimized)
			{
			}
			else
			{
				if( this.SectionDepth.ExpandState == SectionControl.State.Contracted )
					return;
			}
		}
		#endregion

		/// <summary>
		/// Returns 0 when there is no ticket, so layout steps that use it change nothing in that
		/// case.
		/// </summary>
		private int DealTicketHeight
		{
			get
			{
                if (this.DealTicketControl != null)
                {
                    return this.DealTicketControl.Height ;
                }
                else
                    return 0;
			}
		}

		private int MarketDepthHeight
		{
			get
			{
				return marketDepthGrid.Height;
			}
		}

		/// <summary>
		/// When one-click dealing is on, nothing happens here. Otherwise a double click on the
		/// price bar opens the deal ticket section.
		/// </summary>
		private void Touch_BuyClicked()
		{
            if (this.bidAskStrip1.OneClickEnabled)
            { }
            else
            {
                if ((this.sectionDealTicket.ExpandState == CALRIRIX.CommonControls.SectionControl.State.Contracted))
                {
                    this.sectionDealTicket.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
                }
            }
		}

		private void Touch_SellClicked()
		{
            if (this.bidAskStrip1.OneClickEnabled)
            { }
            else
            {

                if ((this.sectionDealTicket.ExpandState == CALRIRIX.CommonControls.SectionControl.State.Contracted))
                {
                    this.sectionDealTicket.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
                }
            }
		}

		/// <summary>
		/// enableToolStripMenuItem_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void enableToolStripMenuItem_Click( object sender, EventArgs e )
		{
			// Toggles by reading the strip's OneClickEnabled. Turning off clears the strip's
			// account. Turning on sets the account to the combo's selected allocator, and enables
			// the combo only when it holds more than one entry.
			if (this.bidAskStrip1.OneClickEnabled)
			{
				enableToolStripMenuItem.Checked = false;
				this.toolStripComboBox1.Enabled = false;
				this.bidAskStrip1.Account = null;
			}
			else
			{
				enableToolStripMenuItem.Checked = true;

				if (toolStripComboBox1.Count > 1)
				{
					this.toolStripComboBox1.Enabled = true;
				}

				this.bidAskStrip1.Account = toolStripComboBox1.SelectedAllocator;
			}
		}

		/// <summary>
		/// toolStripComboBox1_SelectedIndexChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The chosen allocator goes straight to the strip.
			this.bidAskStrip1.Account = toolStripComboBox1.SelectedAllocator;
		}

		/// <summary>
		/// tickChToolStripMenuItem_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tickChToolStripMenuItem_Click( object sender, EventArgs e )
		{
            if (this._Definition != null)
            {

                CommonCommands.ShowTickChart(_Definition);
            }
		}

		/// <summary>
		/// onTopToolStripMenuItem_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void onTopToolStripMenuItem_Click( object sender, EventArgs e )
		{
            // After the toggle, the check mark follows the form's actual TopMost value.
            if (this.ParentForm != null)
            {
                this.ParentForm.TopMost = !this.ParentForm.TopMost;
                onTopToolStripMenuItem.Checked = this.ParentForm.TopMost;
            }
		}

		/// <summary>
		/// closeToolStripMenuItem_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void closeToolStripMenuItem_Click( object sender, EventArgs e )
		{
            if (this.ParentForm != null)
            {
                this.ParentForm.Close();
            }
		}

		/// <summary>
		/// Opens the ticket section on a bid or ask click, but only when a deal ticket exists.
		/// </summary>
		private void bidAskStrip1_BidClick()
		{
			if (this.DealTicket != null)
			{
				if ((this.sectionDealTicket.ExpandState == CALRIRIX.CommonControls.SectionControl.State.Contracted))
				{
					this.sectionDealTicket.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
				}
			}
		}

		void bidAskStrip1_AskClick()
		{
			if (this.DealTicket != null)
			{
				if ((this.sectionDealTicket.ExpandState == CALRIRIX.CommonControls.SectionControl.State.Contracted))
				{
					this.sectionDealTicket.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
				}
			}
		}

		private IDealTicket DealTicket
		{
			get
			{
				return this.DealTicketControl as IDealTicket;
			}
		}

        private DealTicketControl DealTicketControl
		{
			get
			{
                
                return _dtcontrol;
				
			}
		}
        /// <summary>
        /// The new ticket is wired to the shared order status and section before the old one is
        /// removed. If the section is expanded, the old ticket's height is taken off and
        /// UpdateControlPosition adds the new height back. For example, replacing a 120-pixel
        /// ticket with a 90-pixel one changes Height by -120 then +90, a net of -30. The old ticket
        /// is unhooked, its references are cleared and it is disposed. With no new ticket, the
        /// section is contracted.
        /// </summary>
        private void UpdateDealTicket()
        {
            this.SuspendLayout();
            DealTicketControl _oldCtrl = this.DealTicketControl;
			EditFenmeVanPluginParameters editparam = _parameters as EditFenmeVanPluginParameters;
			// The factory receives the order from EditFenmeVanPluginParameters when present,
			// otherwise the current definition. The result is null if the factory returns anything
			// that is not a DealTicketControl.
			this._dtcontrol = CALRIRIX.FenmeVan.DealTickets.ClassFactory.CreateInstance(editparam != null ? (object)editparam.Order : (object)_Definition) as DealTicketControl;

            if (DealTicket != null)
            {
                DealTicket.OrderStatus = this.OrderStatus;
                DealTicket.SectionControl = this.sectionDealTicket;
                // Hooked at once, so an order done while the ticket is swapped still gives a fresh ticket.
                this.DealTicketControl.ResetRequest += () => this.BeginInvoke(new MethodInvoker(OnResetEvent));
            }

            if (_oldCtrl != null)
            {
				if (this.sectionDealTicket.ExpandState == SectionControl.State.Expanded)
                {
                    this.OrderStatus.Top -= _oldCtrl.Height;
                    this.Height -= _oldCtrl.Height;
                }
                _oldCtrl.NewOrderRequest -= DealTicketControl_NewOrderRequest;
                this.Controls.Remove(_oldCtrl);
                IDealTicket oldctrl = _oldCtrl as IDealTicket;
                if (oldctrl != null)
                {
                    oldctrl.Order = null;
                    oldctrl.OrderStatus = null;
                    oldctrl.SectionControl = null;
                }

                _oldCtrl.Dispose();
            }

            if (this.DealTicketControl != null)
            {
                this.DealTicketControl.SuspendLayout();
                this.UpdateControlPosition();
                this.Controls.Add(this.DealTicketControl);
                this.DealTicketControl.NewOrderRequest += new MethodInvoker(DealTicketControl_NewOrderRequest);

                // A ticket that asks to start expanded opens the section, after
                // UpdateControlPosition has already placed it for the current state.
                if (this.DealTicketControl.InitialStateExpanded && this.sectionDealTicket.ExpandState != CALRIRIX.CommonControls.SectionControl.State.Expanded)
                {
                    this.sectionDealTicket.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
                }
                this.DealTicketControl.ResumeLayout(false);
            }
            else
            {
                this.sectionDealTicket.ExpandState = SectionControl.State.Contracted;
            }

            this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs after the ticket places an order. An order whose BaseOrder is a BaseOrder yields
		/// EditFenmeVanPluginParameters, so the next ticket edits that order; otherwise plain
		/// parameters are built for the order's symbol. The ticket is then rebuilt synchronously,
		/// through Invoke when called off the UI thread.
		/// </summary>
		private void DealTicketControl_NewOrderRequest()
		{
			IDealTicket dealTicket = this.DealTicket;
			if (dealTicket != null)
			{
				L2Order_Fix order = dealTicket.Order;
				if (order != null)
				{
					BaseOrder baseOrder = order.BaseOrder as BaseOrder;
                    if (baseOrder != null)
                    {
                        _parameters = new EditFenmeVanPluginParameters(baseOrder, this._parameters.Parameters);
                    }
                    else
                    {
                        _parameters = new FenmeVanPluginParameters(order.Instrument.Symbol, this._parameters.Parameters);
                    }
                    
                    if (this.IsHandleCreated && this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(UpdateDealTicket));
                    }
                    else
                    {
                        UpdateDealTicket();
                    }
				}
			}
		}

		/// <summary>
		/// Places the ticket directly under its section header at the same width. When expanded,
		/// the ticket is shown and OrderStatus and Height grow by its height. When contracted, it
		/// is hidden and no space is added, which matches the shifts in
		/// sectionDealTicket_ExpansionChanged.
		/// </summary>
		private void UpdateControlPosition()
		{
            if (this.DealTicketControl != null)
            {
                this.DealTicketControl.BackColor = Color.Black;
				this.DealTicketControl.Location = new Point(this.sectionDealTicket.Left, this.sectionDealTicket.Bottom);
                this.DealTicketControl.Width = this.sectionDealTicket.Width;

				if (this.sectionDealTicket.ExpandState == SectionControl.State.Expanded)
                {
                    this.DealTicketControl.Visible = true;
                    this.OrderStatus.Top += this.DealTicketHeight;
                    this.Height += this.DealTicketHeight;
                }
                else
                {
                    this.DealTicketControl.Visible = false;
                }
            }
		}

		/// <summary>
		/// Reached through ResetRequest. When the ticket edits an existing order, the parameters
		/// fall back to plain ones for the same symbol and a fresh ticket is built. With plain
		/// parameters, nothing changes.
		/// </summary>
		private void OnResetEvent()
		{
			if (_parameters != null)
			{
				EditFenmeVanPluginParameters param = _parameters as EditFenmeVanPluginParameters;
				if (param != null)
				{
					_parameters = new FenmeVanPluginParameters(param.Symbol, param.Parameters);
					this.UpdateDealTicket();
				}
			}
		}


		/// <summary>
		/// Runs on every SizeChanged of OrderStatus. It grows or shrinks Height by the report's
		/// ExpansionSize, depending on whether the report is expanded.
		/// </summary>
		private void UpdateOrderReportExpansion()
		{
			this.SuspendLayout();

			if (OrderStatus.ExpandState == SectionControl.State.Expanded)
			{
				this.Height += OrderStatus.ExpansionSize;
			}
			else
			{
				this.Height -= OrderStatus.ExpansionSize;
			}
			this.ResumeLayout(false);
		}
    }
}
