/*
 * Aggregates several orders at one price into a single depth row, keyed by OrderId. It keeps a
 * running total volume, takes price, side and market maker from the first item added, and counts
 * the held orders that the attached SetsTradePad reports as own. A row holding a market-maker
 * order or an own order counts as closed. A market-maker or own order arriving at a non-empty row
 * forces a split: Insert and Update then return the items that the caller must place in other
 * rows. Insert, Update, Delete and Items lock on the item dictionary. Own-order events for held
 * orders raise FireSplitNotification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.FenmeVan.DataSource;
using CALRIRIX.GeneralFunctionLibrary;
using DataModel = CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan {
	public class SetsAggregateDepthItem : AggregateSplitItem, IDepthItem, ICloneable, IComparable<PriceDepthItem> {
        DataModel.Direction _side;

		public bool MultiItemSupport {
			get { return true; }
		}

		/// <summary>
		/// Keyed by OrderId; the same dictionary is the lock object for every mutating path and for
		/// the Items snapshot.
		/// </summary>
		private Dictionary<string, PriceDepthItem> _items = new Dictionary<string, PriceDepthItem>();
		/// <summary>
		/// NaN marks an empty row; AddItem copies price, side and market maker from the item that
		/// arrives while this is NaN, and Reset restores NaN.
		/// </summary>
		private double _price = double.NaN;
		private decimal _volume = 0;
		private string _marketMaker = "";
        /// <summary>
        /// Count of held orders the handler reports as own; OwnOrder is true while it is above
        /// zero.
        /// </summary>
        private int _ownOrderRef = 0;
        private SetsTradePad _handler = null;

		public SetsAggregateDepthItem() {
		}

		/// <summary>
		/// Builds a new dictionary holding the same item references; the handler is not carried
		/// over.
		/// </summary>
		protected SetsAggregateDepthItem(SetsAggregateDepthItem other) {
			this._marketMaker = other._marketMaker;
			this._volume = other._volume;
			this._price = other._price;
			this._side = other._side;
            this._ownOrderRef = other._ownOrderRef;

			foreach (PriceDepthItem item in other._items.Values) {
				this._items.Add(item.OrderId, item);
			}
		}

		public List<PriceDepthItem> Items {
			get {
				lock (_items) {
					return new List<PriceDepthItem>(_items.Values);
				}
			}
		}

		public double Price {
			get { return _price; }
		}

		public string OrderId {
			// The row's key is the current-culture string form of its price, so two rows at one
			// price share an id.
			get { return _price.ToString(); }
		}

		public decimal Volume {
			get { return _volume; }
		}

        public DataModel.Direction Side {
            get { return _side; }
        }

		public string MarketMaker {
			get { return _marketMaker; }
		}

		public long Entries {
			get { return _items.Count; }
		}

		public bool OwnOrder {
			get { return _ownOrderRef > 0; }
		}

		public int CompareTo(PriceDepthItem other) {
			// An empty row (NaN price) returns 0 for any non-null item; a null item sorts after a
			// non-empty row.
			if (double.IsNaN(Price) && other == null) return -1;
			else if (double.IsNaN(Price)) return 0;
			else if (other == null) return -1;

			int comp = EquityHelpers.PriceCompare(Price, other.Price, Side);

			if (comp == 0) {
				//both on same price, go into item list
				if (_items.Count > 0) {
					string orderID, lastOrderID, firstOrderID;

					// A closed row compares the first key the dictionary enumerates with the
					// incoming OrderId.
					if (ItemClosed) {				//the cell is already closed, cannot add more (all items here)
						foreach (string strKey in _items.Keys) {		//compare to first element
							orderID = strKey;
							comp = orderID.CompareTo(other.OrderId);
							break;
						}
					}

					// Example: keys "B" and "D", incoming own order "C": "C" is below "D" so comp
					// is -1, then it is above "B" so comp becomes 1; the second test wins.
					if (IsOwnOrder(other.OrderId)) {	//own order, special case
						lastOrderID = null;
						firstOrderID = null;
						foreach (string strKey in _items.Keys) {
							orderID = strKey;
							if (lastOrderID == null || lastOrderID.CompareTo(orderID) < 0) {
								lastOrderID = orderID;
							}
							if (firstOrderID == null || firstOrderID.CompareTo(orderID) > 0) {
								firstOrderID = orderID;
							}
						}

						if (other.OrderId.CompareTo(lastOrderID) < 0) comp = -1;
						if (other.OrderId.CompareTo(firstOrderID) > 0) comp = 1;
					}
				}
			}

			return comp;
		}

		/// <summary>
		/// Returns null when ud was added here; otherwise returns the items moved out by the split,
		/// plus ud unless ud took over this row.
		/// </summary>
		public List<PriceDepthItem> Insert(PriceDepthItem ud) {
			lock (_items) {
				if (RequiresSplit(ud)) {
					List<PriceDepthItem> SplittedItems = SplitCell(ud);

					// When SplitCell moved every item out, ud becomes the sole occupant, so the
					// market-maker or own order sits alone in this row.
					if (_items.Count == 0) {
						Reset();
						AddItem(ud);
					} else {
						SplittedItems.Add(ud);
					}
            
					return SplittedItems;
				}

				AddItem(ud);
			}
			
			return null;
		}

		/// <summary>
		/// Acts only on an OrderId already held here; an unknown id returns null with no change.
		/// </summary>
		public List<PriceDepthItem> Update(PriceDepthItem ud) {
			lock (_items) {
				PriceDepthItem orgItm = null;
				if (_items.TryGetValue(ud.OrderId, out orgItm)) {
					//OrderID, price change happened
					int comp = CompareTo(ud);
					if (comp > 0) {
						RemoveItem(orgItm);
						List<PriceDepthItem> Returning = new List<PriceDepthItem>();
						Returning.Add(ud);
						return Returning;
					}
					// A lower ordering moves the whole row: all remaining items plus ud are
					// returned, and the row is cleared and reset to take a new price.
					if (comp < 0) {
						RemoveItem(orgItm);
						List<PriceDepthItem> Returning = new List<PriceDepthItem>(_items.Values);
						Returning.Add(ud);
						_items.Clear();
						Reset();
						return Returning;
					}

					//OrderID, no price change, same cell

					if (ItemClosed) {
                        // cell is MM or own order, do not split
                    }
                    else if (RequiresSplit(ud)) {
						// Removed first so that SplitCell, which moves items whose OrderId is
						// greater than or equal to ud's, does not also return the stale version of
						// this order.
						RemoveItem(orgItm);

						List<PriceDepthItem> SplittedItems = SplitCell(ud);

						if (_items.Count == 0) {
							AddItem(ud);
						} else {
							SplittedItems.Add(ud);
						}

						return SplittedItems;
					}

					// Same cell with no split: swapping the item subtracts the old volume and adds
					// the new one.
					RemoveItem(orgItm);
					AddItem(ud);
				}
			}

			return null;
		}

		public bool Delete(PriceDepthItem ud) {
			lock (_items) {
				PriceDepthItem orgItm = null;
				if (_items.TryGetValue(ud.OrderId, out orgItm)) {
					// Reports true only when this removal left the row empty.
					return RemoveItem(orgItm);
				}
			}

			return false;
		}

		private bool ItemClosed {
			get {
				if (!string.IsNullOrEmpty(MarketMaker)) {//is a MM, cell is closed
					return true;
				}

				return OwnOrder;	//own order, cell is frosted
			}
		}

		/// <summary>
		/// An empty row never splits; a market-maker update or an own order into a non-empty row
		/// does.
		/// </summary>
		private bool RequiresSplit(PriceDepthItem ud) {
			if (_items.Count == 0) return false;//Empty list
			else if (!string.IsNullOrEmpty(ud.MarketMaker)) return true;//MM update - need to split
			else return IsOwnOrder(ud.OrderId);//own order please split from normal items
		}

		/// <summary>
		/// Example: orders of 100 and 50; removing 50 leaves volume 100 and returns false; removing
		/// the 100 then calls Reset and returns true.
		/// </summary>
		protected bool RemoveItem(PriceDepthItem item) {
			if (_items.Remove(item.OrderId)) {
				if (IsOwnOrder(item.OrderId)) {
					_ownOrderRef--;
				}

				if (Entries == 0) {
					Reset();		//if empty need to clear out
					return true;
				}

				_volume -= item.Volume;
			
			}

			return false;
		}

		private long CalcVolume() {
			long Returning = 0;
			foreach (PriceDepthItem item in _items.Values) {
				Returning += item.Volume;
			}
			return Returning;
		}

		protected void AddItem(PriceDepthItem item) {
			// Dictionary.Add throws on a duplicate OrderId, so callers must route a known id to
			// Update instead.
			_items.Add(item.OrderId, item.Clone() as PriceDepthItem);
			_volume += item.Volume;

			if (IsOwnOrder(item.OrderId)) {
				_ownOrderRef++;
			}

			if (double.IsNaN(_price)) {
                _price = item.Price;
                _side = item.Side;
                _marketMaker = item.MarketMaker;
			}
		}

		private void Reset() {
			_price = double.NaN;
			_marketMaker = "";
			_volume = 0;
			_ownOrderRef = 0;
			_side = DataModel.Direction.None;
		}

		private List<PriceDepthItem> SplitCell(PriceDepthItem ud) {
			List<PriceDepthItem> Returning = new List<PriceDepthItem>();

			// Iterates a copy because RemoveItem changes _items during the loop.
			Dictionary<string, PriceDepthItem> items = new Dictionary<string,PriceDepthItem>(_items);
			foreach (PriceDepthItem item in items.Values) {
				// Example: held ids "A" and "C" at the same price as ud "B": "C" is moved out and
				// "A" stays.
				if (item.Price.CompareTo(ud.Price) > 0 || item.OrderId.CompareTo(ud.OrderId) >= 0) {
					Returning.Add(item);
					RemoveItem(item);
				}
			}
			
			return Returning;
		}

		public object Clone() {
			return new SetsAggregateDepthItem(this);
		}

        #region ITradePadNotify
        public void AddTradePad(TradePadHandler tp) {
            // Only a SetsTradePad is kept; without one, no order counts as own and
            // GetListOfSplitItems returns null.
            _handler = tp as SetsTradePad;
            if (_handler != null) {
                _handler.PublicOrderUpdate += OwnOrderUpdate;
            }
        }

        public void RemoveTradePad() {
            if (_handler != null) {
                _handler.PublicOrderUpdate -= OwnOrderUpdate;
                _handler = null;
            }
        }

        private bool IsOwnOrder(string OrderID) {
            if (_handler != null) {
                return _handler.IsPublicOrder(OrderID);
            }

            return false;
        }

        public decimal OwnOrderVolume {
            get { return 0; }
        }

        private void OwnOrderUpdate(string OrderID, bool bOwnOrder) {
            // The membership check runs under the lock, and the notification is raised after the
            // lock is released.
            bool fire = false;
			lock (_items) {
				if (_items.ContainsKey(OrderID)) {
					fire = bOwnOrder;
				}
			}

            if (fire) FireSplitNotification();
        }
        #endregion

        public override List<PriceDepthItem> GetListOfSplitItems() {
            // Returns only the held orders the handler currently reports as own.
            if (_handler == null) return null;

            List<PriceDepthItem> Returning = new List<PriceDepthItem>();
            foreach (PriceDepthItem item in Items) {
                if (_handler.IsPublicOrder(item.OrderId)) {
                    Returning.Add(item);
                }
            }

            return Returning;
        }
    }
}
