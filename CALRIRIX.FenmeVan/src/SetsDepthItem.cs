/*
 * Holds one depth row with a single order and tracks grid flash state for its displayed fields.
 * Price, volume, order id and market maker are flagged to flash when an item is constructed.
 * Insert flags price, volume and market maker, and Update flags volume or market maker only when
 * they change. Own-order status is read from an attached SetsTradePad on each Insert and Update. A
 * status event for this row's order raises FireSplitNotification. A price change in Update empties
 * the row and returns the update for the caller to re-place.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.FenmeVan.DataSource;
using CALRIRIX.GeneralFunctionLibrary;
using DataModel = CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan {
	public class SetsDepthItem : AggregateSplitItem, IGridRowFlashEnabled, IDepthItem, ICloneable, IComparable<PriceDepthItem> {
		PriceDepthItem _item;

		public bool MultiItemSupport {
			get { return false; }
		}

		/// <summary>
		/// Copied into clones through SetFrom, so a clone keeps the pending flashes.
		/// </summary>
		private GridRowFlashProperty _FlashProperties = new GridRowFlashProperty();
		/// <summary>
		/// Cached own-order flag; it is refreshed by UpdateOwnOrder and cleared on a price change,
		/// on a delete match and on RemoveTradePad.
		/// </summary>
		private bool _bOwnOrder = false;
        private SetsTradePad _handler = null;

		public SetsDepthItem() {
		}

        public SetsDepthItem(PriceDepthItem item) {
			_item = item;
			FlashProperties.FlashProperty("Price");
			FlashProperties.FlashProperty("Volume");
			FlashProperties.FlashProperty("OrderId");
			FlashProperties.FlashProperty("MarketMaker");
		}

		/// <summary>
		/// Shares the item reference and copies the own flag and the flash state; the handler is
		/// not copied.
		/// </summary>
		protected SetsDepthItem(SetsDepthItem other) {
			this._item = other._item;
            this._bOwnOrder = other._bOwnOrder;
			this._FlashProperties.SetFrom(other.FlashProperties);
		}

        #region IGridRowFlashProperty
        public GridRowFlashProperty FlashProperties {
			get { return _FlashProperties; }
		}
		#endregion

		public List<PriceDepthItem> Items {
			get {
				List<PriceDepthItem> Returning = new List<PriceDepthItem>();
				if (_item != null) Returning.Add(_item);
                return Returning;
            }
        }

		public double Price {
			get { return _item.Price; }
		}

		public string OrderId {
            get { return _item.OrderId; }
        }

		public decimal Volume {
			get { return  _item.Volume; }
		}

        public DataModel.Direction Side {
            get { return _item.Side; }
        }

		public string MarketMaker {
            get { return _item.MarketMaker; }
        }

		public long Entries {
			get { return _item == null ? 0 : 1; }
		}

		public bool OwnOrder {
			get { return _bOwnOrder; }
		}

		/// <summary>
		/// Orders rows by PriceCompare for the side and breaks price ties by OrderId string
		/// comparison; an empty row sorts before any item.
		/// </summary>
		public int CompareTo(PriceDepthItem other) {
			if (_item == null && other == null) return 0;
			else if (_item == null) return -1;
			else if (other == null) return 1;

			int comp = EquityHelpers.PriceCompare(Price, other.Price, Side);

			if (comp == 0) comp = OrderId.CompareTo(other.OrderId);

			return comp;
		}

		/// <summary>
		/// Returns null when taken into an empty row and an empty list when occupied; unlike the
		/// constructor, it does not flag OrderId.
		/// </summary>
		public List<PriceDepthItem> Insert(PriceDepthItem ud) {
			if (_item == null) {
				_item = ud;
				UpdateOwnOrder();
				_FlashProperties.FlashProperty("Price");
				_FlashProperties.FlashProperty("Volume");
				_FlashProperties.FlashProperty("MarketMaker");
				return null;
			}

			return new List<PriceDepthItem>();
		}

		public List<PriceDepthItem> Update(PriceDepthItem ud) {
			// Example: the row at 10.5 receives an update at 10.6, so the row empties, the own
			// flag clears and [update] is returned.
			if (_item == null || _item.Price != ud.Price) {
				_item = null;
				_bOwnOrder = false;

				List<PriceDepthItem> Returning = new List<PriceDepthItem>();
				Returning.Add(ud);
				return Returning;
			}

			// The flash checks compare against the old item, so they must run before _item is
			// replaced below.
			if (_item.Volume != ud.Volume) {
				_FlashProperties.FlashProperty("Volume");
			}
			if (_item.MarketMaker != ud.MarketMaker) {
				_FlashProperties.FlashProperty("MarketMaker");
			}

			_item = ud;
            UpdateOwnOrder();
			return null;
		}

		public bool Delete(PriceDepthItem ud) {
			// Only clears the own flag on a match; the item itself stays in place.
			if (ud.OrderId == OrderId) {
				_bOwnOrder = false;
				return true;
			}

			return false;
		}

		public object Clone() {
			return new SetsDepthItem(this);
		}

		#region ITradePadNotify
		public void AddTradePad(TradePadHandler tp) {
            _handler = tp as SetsTradePad;
            if (_handler != null) {
                _handler.PublicOrderUpdate += OwnOrderUpdate;
            }
        }

        public void RemoveTradePad() {
            if (_handler != null) {
                _handler.PublicOrderUpdate -= OwnOrderUpdate;
                _bOwnOrder = false;
                _handler = null;
            }
        }

        private void OwnOrderUpdate(string OrderID, bool bOwnOrder) {
            // The reported status is ignored: any own-order change for this row's order raises the
            // notification, while _bOwnOrder is refreshed only on the next Insert or Update.
            if (OrderId == OrderID) {
                FireSplitNotification();
            }
        }

        private void UpdateOwnOrder() {
            // Without a handler or an item, the previous flag value is left unchanged.
            if (_item != null && _handler != null) {
                _bOwnOrder = _handler.IsPublicOrder(_item.OrderId);
            } 
        }

		public decimal OwnOrderVolume {
			get { return 0; }
		}
		#endregion

        public override List<PriceDepthItem> GetListOfSplitItems() {
            return Items;
        }
    }
}
