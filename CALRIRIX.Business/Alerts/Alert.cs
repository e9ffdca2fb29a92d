using System;
using CALRIRIX.Business.Pricing.L1;

namespace CALRIRIX.Business.Alerts
{
  public enum AlertCondition
  {
    LargerThan,
    LargerThanOrEqual,
    SmallerThan,
    SmallerThanOrEqual
  }

  /// <summary>The level-1 price an alert watches.</summary>
  public enum AlertField
  {
    LastTrade,
    Bid,
    Ask,
    Mid
  }

  /// <summary>The latest level-1 prices of an alert's symbol.</summary>
  public class AlertPrices
  {
    public PriceDataL1 L1 { get; internal set; }

    public decimal ScaleFactor
    {
      get { return L1 == null || double.IsNaN(L1.ScaleFactor) ? 1m : (decimal)L1.ScaleFactor; }
    }
  }

  /// <summary>
  /// A price alert: it watches one level-1 field of its symbol and triggers, once, when the field's
  /// value meets the condition against the trigger value. Setting Trigger back to false re-arms it.
  /// </summary>
  public class Alert
  {
    private readonly object m_lock = new object();
    private InstrumentDefinitionClass m_instrument;
    private bool m_trigger;

    public event EventHandler<EventArgs<Alert>> PricesUpdated;
    public event EventHandler<EventArgs<Alert>> Triggered;
    public event EventHandler<EventArgs<Alert>> Reset;

    public Alert()
    {
      Prices = new AlertPrices();
    }

    public int ID { get; set; }
    public string Symbol { get; set; }
    public AlertField Field { get; set; }
    public AlertCondition Condition { get; set; }
    public double TriggerValue { get; set; }
    public string Comment { get; set; }

    /// <summary>An alert whose symbol could not be found; it is shown but watches nothing.</summary>
    public bool IsDisabled { get; set; }

    /// <summary>The latest value of the watched field (0 until a price has come).</summary>
    public double FieldValue { get; private set; }

    public AlertPrices Prices { get; private set; }

    internal AlertsManager Manager { get; set; }

    /// <summary>The alert's instrument, null until it is resolved. Once set, the alert is priced.</summary>
    public InstrumentDefinitionClass InstrumentDefinition
    {
      get { return m_instrument; }
      set
      {
        bool resolved = m_instrument == null && value != null;
        m_instrument = value;
        if (resolved)
          Manager?.OnInstrumented(this);
      }
    }

    /// <summary>Whether the alert has triggered. Setting it to false re-arms the alert and raises Reset.</summary>
    public bool Trigger
    {
      get { return m_trigger; }
      set
      {
        bool reset;
        lock (m_lock)
        {
          reset = m_trigger && !value;
          m_trigger = value;
        }
        if (reset)
          Reset?.Invoke(this, new EventArgs<Alert>(this));
      }
    }

    /// <summary>Whether the value meets the condition against the trigger value.</summary>
    public bool ConditionHolds(double value)
    {
      switch (Condition)
      {
        case AlertCondition.LargerThan:
          return value > TriggerValue;
        case AlertCondition.LargerThanOrEqual:
          return value >= TriggerValue;
        case AlertCondition.SmallerThan:
          return value < TriggerValue;
        case AlertCondition.SmallerThanOrEqual:
          return value <= TriggerValue;
      }
      return false;
    }

    /// <summary>Takes a new price: keeps FieldValue, raises PricesUpdated, and Triggered when the condition first holds.</summary>
    internal void OnPrice(PriceDataL1 l1)
    {
      if (l1 == null)
        return;
      Prices.L1 = l1;
      double value = FieldOf(l1);
      if (!double.IsNaN(value))
        FieldValue = value;

      PricesUpdated?.Invoke(this, new EventArgs<Alert>(this));

      if (double.IsNaN(value) || IsDisabled || !ConditionHolds(value))
        return;
      lock (m_lock)
      {
        if (m_trigger)
          return;
        m_trigger = true;
      }
      Triggered?.Invoke(this, new EventArgs<Alert>(this));
    }

    private double FieldOf(PriceDataL1 l1)
    {
      switch (Field)
      {
        case AlertField.Bid:
          return l1.BestBid;
        case AlertField.Ask:
          return l1.BestAsk;
        case AlertField.Mid:
          return l1.MidPrice;
        default:
          return l1.LastTradePrice;
      }
    }
  }
}
