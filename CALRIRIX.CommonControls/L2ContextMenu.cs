using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.CommonControls
{
  /// <summary>The shared per-symbol items of the L2 context menus.</summary>
  public enum L2ContextMenuItemIDs
  {
    Line_1,
    Level2,
    LaunchNewPriceLadder,
    LaunchL3Book,
    AllPrices,
    LiquidityHeatmap,
    BarChart,
    LaunchTickCharts,
    OpenClassicChart,
    OpenCPView,
    OpenNews,
    OpenReutersNews,
    OpenTriggers,
    SymbolFutures,
    SymbolActiveDQ,
    SymbolBlotter,
    SetStop,
    EditTimePosition,
    Close,
    IGLiveProduction,
    SortOnThisCQG
  }

  /// <summary>
  /// A context menu that, besides its owner's items, holds the shared items that open other screens
  /// for the menu's symbols. Each shared item opens the launcher component of its name (see
  /// Components.xml) with &lt;Symbol&gt;..&lt;/Symbol&gt; for each symbol, at most SymbolLimit of them;
  /// an item whose component is not registered stays disabled.
  /// </summary>
  public class L2ContextMenu : ContextMenuStrip
  {
    private class L2Item
    {
      public readonly L2ContextMenuItemIDs ID;
      public readonly string Text;
      public readonly string ComponentName;
      /// <summary>For the web pages: the CommonCommands.ShowWebPageFor command that opens it.</summary>
      public readonly string Command;

      public L2Item(L2ContextMenuItemIDs id, string text, string componentName, string command = null)
      {
        ID = id;
        Text = text;
        ComponentName = componentName;
        Command = command;
      }
    }

    private static readonly L2Item[] s_items =
    {
      new L2Item(L2ContextMenuItemIDs.Line_1, "-", null),
      new L2Item(L2ContextMenuItemIDs.Level2, "Level 2", "L2_SCREEN"),
      new L2Item(L2ContextMenuItemIDs.LaunchNewPriceLadder, "Price Ladder", "PRICE_LADDER"),
      new L2Item(L2ContextMenuItemIDs.LaunchL3Book, "L3 Book", "L3_BOOK"),
      new L2Item(L2ContextMenuItemIDs.AllPrices, "All Prices", "ALL_PRICES"),
      new L2Item(L2ContextMenuItemIDs.LiquidityHeatmap, "Liquidity Heatmap", "LIQUIDITY_HEATMAP"),
      new L2Item(L2ContextMenuItemIDs.BarChart, "Bar Chart", "BAR_CHART"),
      new L2Item(L2ContextMenuItemIDs.LaunchTickCharts, "Tick Chart", CommonCommands.WebPageComponent, "ChartScreen"),
      new L2Item(L2ContextMenuItemIDs.OpenClassicChart, "Classic Chart", "CLASSIC_CHART"),
      new L2Item(L2ContextMenuItemIDs.OpenCPView, "CP View", "CP_VIEW"),
      new L2Item(L2ContextMenuItemIDs.OpenNews, "News", CommonCommands.WebPageComponent, "NewsScreen"),
      new L2Item(L2ContextMenuItemIDs.OpenReutersNews, "Reuters News", CommonCommands.WebPageComponent, "NewsScreen"),
      new L2Item(L2ContextMenuItemIDs.OpenTriggers, "Triggers", "TRIGGER"),
      new L2Item(L2ContextMenuItemIDs.SymbolFutures, "Futures", "FUTURES_NEW"),
      new L2Item(L2ContextMenuItemIDs.SymbolActiveDQ, "Active DQ", "ACTIVE_DQ"),
      new L2Item(L2ContextMenuItemIDs.SymbolBlotter, "Blotter", "BLOTTER"),
      new L2Item(L2ContextMenuItemIDs.SetStop, "Set Stop", "SET_STOP"),
      new L2Item(L2ContextMenuItemIDs.EditTimePosition, "Edit Time Position", "EDIT_TIME_POSITION"),
      new L2Item(L2ContextMenuItemIDs.Close, "Close Position", "CLOSE_POSITION"),
      new L2Item(L2ContextMenuItemIDs.IGLiveProduction, "Live Production", "LIVE_PRODUCTION"),
      new L2Item(L2ContextMenuItemIDs.SortOnThisCQG, "Sort On This", "SORT_ON_THIS")
    };

    private readonly Dictionary<L2ContextMenuItemIDs, ToolStripItem> m_l2Items = new Dictionary<L2ContextMenuItemIDs, ToolStripItem>();
    private readonly List<string> m_symbols = new List<string>();
    private readonly List<string> m_altSymbols = new List<string>();

    public L2ContextMenu()
    {
      SymbolLimit = 1;
    }

    public L2ContextMenu(IContainer container) : base(container)
    {
      SymbolLimit = 1;
    }

    /// <summary>The symbols the shared items open their screens for.</summary>
    public ICollection<string> Symbols
    {
      get { return m_symbols; }
    }

    /// <summary>Alternative symbols, used when Symbols is empty.</summary>
    public ICollection<string> AltSymbols
    {
      get { return m_altSymbols; }
    }

    /// <summary>How many of the symbols an item opens a screen for.</summary>
    public int SymbolLimit { get; set; }
    public bool InstitutionalMode { get; set; }

    /// <summary>The shared items now in the menu, by ID.</summary>
    public IDictionary<L2ContextMenuItemIDs, ToolStripItem> L2ContextMenuItems
    {
      get { return m_l2Items; }
    }

    /// <summary>Adds the shared items at the end of the menu (again, if they were added before).</summary>
    public void AddL2Items()
    {
      foreach (ToolStripItem old in m_l2Items.Values)
      {
        Items.Remove(old);
        old.Dispose();
      }
      m_l2Items.Clear();

      foreach (L2Item l2Item in s_items)
      {
        ToolStripItem item;
        if (l2Item.ComponentName == null)
          item = new ToolStripSeparator();
        else
        {
          item = new ToolStripMenuItem(l2Item.Text);
          item.Tag = l2Item;
          item.Enabled = IsRegistered(l2Item);
          item.Click += L2Item_Click;
        }
        item.Name = l2Item.ID.ToString();
        m_l2Items.Add(l2Item.ID, item);
        Items.Add(item);
      }
    }

    public void RemoveL2Item(L2ContextMenuItemIDs id)
    {
      ToolStripItem item;
      if (!m_l2Items.TryGetValue(id, out item))
        return;
      Items.Remove(item);
      m_l2Items.Remove(id);
      item.Dispose();
    }

    /// <summary>Enables the shared items whose screen is registered, or disables them all.</summary>
    public void EnableOrDisableL2Items(bool enable)
    {
      foreach (ToolStripItem item in m_l2Items.Values)
      {
        L2Item l2Item = item.Tag as L2Item;
        if (l2Item != null)
          item.Enabled = enable && IsRegistered(l2Item);
      }
    }

    private static bool IsRegistered(L2Item l2Item)
    {
      return L2Application.FindComponent(l2Item.ComponentName) != null;
    }

    private void L2Item_Click(object sender, EventArgs e)
    {
      L2Item l2Item = ((ToolStripItem)sender).Tag as L2Item;
      if (l2Item == null)
        return;

      List<string> symbols = m_symbols.Count > 0 ? m_symbols : m_altSymbols;
      for (int i = 0; i < symbols.Count && i < SymbolLimit; i++)
      {
        Logger.LogInfo("Opening " + l2Item.ComponentName + " for " + symbols[i]);
        if (l2Item.Command != null)
          CommonCommands.ShowWebPageFor(l2Item.Command, symbols[i]);
        else
          L2Application.CreateComponent(l2Item.ComponentName, "<Symbol>" + symbols[i] + "</Symbol>");
      }
    }
  }
}
