/*
 * Holds one depth row with at most one PriceDepthItem and tracks how much of the user's own volume
 * rests at that row's price. Insert fills an empty row. Update keeps the item only while its price
 * is unchanged; otherwise it empties the row and hands the update back so the caller can place it
 * elsewhere. Own volume comes from a DMATradePad attached by AddTradePad. It is queried by price
 * whenever an item is stored, and it is also pushed through the PublicOrderUpdate event, which
 * raises FireSplitNotification.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.FenmeVan.DataSource;
using CALRIRIX.GeneralFunctionLibrary;
using DataModel = CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan {
  public class AggregateDepthItem : AggregateSplitItem, IDepthItem, ICloneable, IComparable<PriceDepthItem> {
    /// <summary>
    /// The single price level held, or null when the row is empty; OrderId, Price, Volume and Side
    /// dereference it without a check.
    /// </summary>
    PriceDepthItem _item;
    DMATradePad _handler;

    public bool MultiItemSupport {
      get { return false; }
    }

    /// <summary>
    /// The user's own volume at the held price; it stays 0 while no DMATradePad is attached.
    /// </summary>
    private decimal _ownVolume = 0;

    public AggregateDepthItem() {
    }

    public AggregateDepthItem(PriceDepthItem item) {
      _ownVolume = 0m;
      _item = item;
    }

    /// <summary>
    /// Used by Clone: the copy shares the same item reference but gets no handler, so it sees no
    /// own-order updates until AddTradePad is called on it.
    /// </summary>
    protected AggregateDepthItem(AggregateDepthItem other) {
      this._ownVolume = other._ownVolume;
      this._item = other._item;
    }

    public List<PriceDepthItem> Items {
      get {
        List<PriceDepthItem> Returning = new List<PriceDepthItem>();
        if (_item != null) Returning.Add(_item);
        return Returning;
      }
    }

    public string OrderId {
      get { return _item.OrderId; }
    }

    public double Price {
      get { return _item.Price; }
    }

    public decimal Volume {
      get { return _item.Volume; }
    }

    public decimal OwnOrderVolume {
      get { return _ownVolume; }
    }

    public bool OwnOrder {
      get { return _ownVolume > 0 ? true : false; }
    }

    public DataModel.Direction Side {
      get { return _item.Side; }
    }

    public string MarketMaker {
      get { return ""; }
    }

    public long Entries {
      get { return _item == null ? 0 : 1; }
    }

    public int CompareTo(PriceDepthItem other) {
      if (_item == null && other == null) return 1;
      else if (_item == null) return 0;
      else if (other == null) return 1;

      int comp = EquityHelpers.PriceCompare(Price, other.Price, Side);

      return comp;
    }

    /// <summary>
    /// Returns null when the update was taken into an empty row, and an empty list when the row is
    /// already occupied and nothing changed.
    /// </summary>
    public List<PriceDepthItem> Insert(PriceDepthItem ud) {
      if (_item == null) {
        _item = ud;
        _ownVolume = GetOwnOrderVolume(Price);
        return null;
      }

      return new List<PriceDepthItem>();
    }

    /// <summary>
    /// Example: the row holds 10.5 and an update arrives at 10.6, so the row is emptied and
    /// [update] is returned for re-placement; at 10.5 the item is replaced, own volume is
    /// re-queried and null is returned.
    /// </summary>
    public List<PriceDepthItem> Update(PriceDepthItem ud) {
      if (_item == null || _item.Price != ud.Price) {
        _item = null;
        _ownVolume = 0;

        List<PriceDepthItem> Returning = new List<PriceDepthItem>();
        Returning.Add(ud);
        return Returning;
      }

      _item = ud;
      _ownVolume = GetOwnOrderVolume(Price);
      return null;
    }

    /// <summary>
    /// Only reports a match (the row is empty or the OrderId is equal); it does not clear the row
    /// itself.
    /// </summary>
    public bool Delete(PriceDepthItem ud) {
      if (_item == null) return true;
      else if (ud.OrderId == OrderId) return true;
      else return false;
    }

    public object Clone() {
      return new AggregateDepthItem(this);
    }

    #region IFenmeVanNotify
    public void AddTradePad(TradePadHandler tp) {
      // Only a DMATradePad is kept; any other handler type leaves _handler null and own volume at
      // 0.
      _handler = tp as DMATradePad;
      if (_handler != null) {
        _handler.PublicOrderUpdate += UpdateOwnOrder;
      }
    }

    public void RemoveTradePad() {
      if (_handler != null) {
        _handler.PublicOrderUpdate -= UpdateOwnOrder;
        _handler = null;
      }
    }

    private decimal GetOwnOrderVolume(double price) {
      if (_handler != null) {
        return _handler.PublicSize((decimal)price);
      }

      return 0;
    }

    private void UpdateOwnOrder(decimal price, decimal size) {
      // Reads _item once, so the null check and the price test see the same item even if Update
      // replaces the field meanwhile.
      PriceDepthItem item = _item;
      // Compared in decimal because the event reports price as decimal, while the item holds a
      // double.
      if (item != null && (decimal)item.Price == price) {
        _ownVolume = size;
        FireSplitNotification();
      }
    }
    #endregion

    public override List<PriceDepthItem> GetListOfSplitItems() {
      return Items;
    }
  }
}
