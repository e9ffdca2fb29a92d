using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.LocalConfig;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.Business.Alerts
{
  /// <summary>The alerts of the manager: adding one starts watching it, removing one raises RemovingAlert first.</summary>
  public class AlertCollection : Collection<Alert>
  {
    private readonly AlertsManager m_manager;

    internal AlertCollection(AlertsManager manager)
    {
      m_manager = manager;
    }

    protected override void InsertItem(int index, Alert item)
    {
      base.InsertItem(index, item);
      m_manager.Watch(item);
    }

    protected override void SetItem(int index, Alert item)
    {
      Alert old = this[index];
      if (!m_manager.OnRemoving(old))
        return;
      base.SetItem(index, item);
      m_manager.Unwatch(old);
      m_manager.Watch(item);
    }

    protected override void RemoveItem(int index)
    {
      Alert old = this[index];
      if (!m_manager.OnRemoving(old))
        return;
      base.RemoveItem(index);
      m_manager.Unwatch(old);
    }

    protected override void ClearItems()
    {
      while (Count > 0)
        RemoveItem(Count - 1);
    }
  }

  /// <summary>
  /// The user's price alerts, kept in Alerts.xml of the user's config folder: loaded at first use,
  /// written by Save. Each alert's instrument is resolved from the instrument server and its symbol's
  /// level-1 prices are watched while the alert is in Alerts.
  /// </summary>
  public class AlertsManager
  {
    private static readonly object s_lock = new object();
    private static AlertsManager s_instance;
    private static string s_filePath;

    private readonly InstrumentDefinition_Handler m_instruments = new InstrumentDefinition_Handler();
    private readonly PriceHandlerL1 m_prices;
    private readonly Dictionary<string, List<Alert>> m_alertsBySymbol = new Dictionary<string, List<Alert>>(StringComparer.OrdinalIgnoreCase);
    private readonly string m_file;

    /// <summary>An alert's instrument has been resolved.</summary>
    public event EventHandler<EventArgs<Alert>> AlertInstrumented;

    /// <summary>An alert is about to be removed from Alerts; a handler may cancel it.</summary>
    public event TwoParamsDelegate<Alert, CancelEventArgs> RemovingAlert;

    /// <summary>
    /// The file the alerts are kept in; by default Alerts.xml in the user's config folder. Setting it
    /// starts again from the alerts of that file at the next use of Instance.
    /// </summary>
    public static string FilePath
    {
      get { return s_filePath ?? Path.Combine(LocalConfigAccess.ConfigDir, "Alerts.xml"); }
      set
      {
        lock (s_lock)
        {
          s_filePath = value;
          if (s_instance != null)
            s_instance.Close();
          s_instance = null;
        }
      }
    }

    public static AlertsManager Instance
    {
      get
      {
        lock (s_lock)
        {
          if (s_instance == null)
            s_instance = new AlertsManager(FilePath);
          return s_instance;
        }
      }
    }

    private AlertsManager(string file)
    {
      m_file = file;
      Alerts = new AlertCollection(this);
      m_prices = new PriceHandlerL1(new L1PriceUpdateDelegate(OnPriceUpdates));
      m_instruments.InstrumentUpdateEvent += OnInstrumentUpdate;
      Load();
    }

    public AlertCollection Alerts { get; private set; }

    /// <summary>An ID that no alert of the manager has.</summary>
    public int NextID()
    {
      int id = 0;
      foreach (Alert alert in Alerts)
        id = Math.Max(id, alert.ID);
      return id + 1;
    }

    public Alert FindAlert(int id)
    {
      foreach (Alert alert in Alerts)
        if (alert.ID == id)
          return alert;
      return null;
    }

    /// <summary>The cached instrument of the symbol, or null (and the server is asked for it).</summary>
    public InstrumentDefinitionClass GetInstrument(string symbol)
    {
      return m_instruments.AddInstrument(symbol);
    }

    /// <summary>Asks the server for the instruments of the alerts that are not cached yet.</summary>
    public void LoadInstrumentToCache(List<Alert> alerts)
    {
      foreach (Alert alert in alerts)
        m_instruments.AddInstrument(alert.Symbol);
    }

    /// <summary>The instrument of the symbol, waiting for the server's answer; null for an unknown symbol.</summary>
    public InstrumentDefinitionClass FindInstrument(string symbol)
    {
      return InstrumentDefinitionService.Instance.GetInstrument(symbol);
    }

    internal void Watch(Alert alert)
    {
      alert.Manager = this;
      if (alert.InstrumentDefinition != null)
      {
        OnInstrumented(alert);
        return;
      }
      InstrumentDefinitionClass instrument = m_instruments.AddInstrument(alert.Symbol);
      if (instrument != null)
        alert.InstrumentDefinition = instrument;
    }

    internal void Unwatch(Alert alert)
    {
      alert.Manager = null;
      string symbol = alert.InstrumentDefinition?.Symbol;
      if (symbol == null)
        return;
      lock (m_alertsBySymbol)
      {
        List<Alert> alerts;
        if (!m_alertsBySymbol.TryGetValue(symbol, out alerts) || !alerts.Remove(alert) || alerts.Count > 0)
          return;
        m_alertsBySymbol.Remove(symbol);
      }
      m_prices.RemoveInterest(symbol);
    }

    /// <summary>Raises RemovingAlert; false when a handler cancelled the removal.</summary>
    internal bool OnRemoving(Alert alert)
    {
      var args = new CancelEventArgs();
      RemovingAlert?.Invoke(alert, args);
      return !args.Cancel;
    }

    /// <summary>The alert's instrument is known: its prices are watched and AlertInstrumented is raised.</summary>
    internal void OnInstrumented(Alert alert)
    {
      InstrumentDefinitionClass instrument = alert.InstrumentDefinition;
      bool first;
      lock (m_alertsBySymbol)
      {
        List<Alert> alerts;
        first = !m_alertsBySymbol.TryGetValue(instrument.Symbol, out alerts);
        if (first)
          m_alertsBySymbol[instrument.Symbol] = alerts = new List<Alert>();
        if (!alerts.Contains(alert))
          alerts.Add(alert);
      }

      AlertInstrumented?.Invoke(this, new EventArgs<Alert>(alert));

      PriceUpdateL1 latest = m_prices.AddInterest(instrument.Symbol, instrument.SymbolSfx);
      if (latest != null)
        alert.OnPrice(latest.L1);
    }

    private void OnInstrumentUpdate(IUpdate update)
    {
      var instrumentUpdate = update as InstrumentDefinitionUpdate;
      if (instrumentUpdate == null || instrumentUpdate.Instrument == null)
        return;
      foreach (Alert alert in new List<Alert>(Alerts))
        if (alert.InstrumentDefinition == null && string.Equals(alert.Symbol, instrumentUpdate.Symbol, StringComparison.OrdinalIgnoreCase))
          alert.InstrumentDefinition = instrumentUpdate.Instrument;
    }

    private void OnPriceUpdates(List<PriceUpdateL1> updates)
    {
      foreach (PriceUpdateL1 update in updates)
      {
        List<Alert> alerts;
        lock (m_alertsBySymbol)
        {
          if (update.Symbol == null || !m_alertsBySymbol.TryGetValue(update.Symbol, out alerts))
            continue;
          alerts = new List<Alert>(alerts);
        }
        foreach (Alert alert in alerts)
          alert.OnPrice(update.L1);
      }
    }

    private void Load()
    {
      if (!File.Exists(m_file))
        return;
      try
      {
        var doc = new XmlDocument();
        doc.Load(m_file);
        foreach (XmlElement element in doc.SelectNodes("/Alerts/Alert"))
        {
          var alert = new Alert
          {
            ID = int.Parse(element.GetAttribute("ID"), CultureInfo.InvariantCulture),
            Symbol = element.GetAttribute("Symbol"),
            Field = (AlertField)Enum.Parse(typeof(AlertField), element.GetAttribute("Field")),
            Condition = (AlertCondition)Enum.Parse(typeof(AlertCondition), element.GetAttribute("Condition")),
            TriggerValue = double.Parse(element.GetAttribute("Value"), CultureInfo.InvariantCulture),
            Comment = element.GetAttribute("Comment"),
            Trigger = element.GetAttribute("Trigger") == "true"
          };
          Alerts.Add(alert);
        }
      }
      catch (Exception e)
      {
        Logger.Log(LogLevel.Error, "Error loading alerts from " + m_file, e);
      }
    }

    /// <summary>Writes the alerts to the file.</summary>
    public void Save()
    {
      try
      {
        var doc = new XmlDocument();
        doc.LoadXml("<Alerts/>");
        foreach (Alert alert in Alerts)
        {
          XmlElement element = doc.CreateElement("Alert");
          element.SetAttribute("ID", alert.ID.ToString(CultureInfo.InvariantCulture));
          element.SetAttribute("Symbol", alert.Symbol ?? "");
          element.SetAttribute("Field", alert.Field.ToString());
          element.SetAttribute("Condition", alert.Condition.ToString());
          element.SetAttribute("Value", alert.TriggerValue.ToString("R", CultureInfo.InvariantCulture));
          element.SetAttribute("Comment", alert.Comment ?? "");
          element.SetAttribute("Trigger", alert.Trigger ? "true" : "false");
          doc.DocumentElement.AppendChild(element);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_file)));
        doc.Save(m_file);
      }
      catch (Exception e)
      {
        Logger.Log(LogLevel.Error, "Error saving alerts to " + m_file, e);
      }
    }

    private void Close()
    {
      m_instruments.Dispose();
      m_prices.Dispose();
    }
  }
}
