/*
 * Drives the dictionary window that the launcher creates against the market server fixture shared
 * by the test collection. It checks the asset-class tabs, the lazily loaded ETDs tree, the
 * instrument grids with live prices, search filtering, the double-click command, live adding and
 * removing of instruments, and restoring the layout. The constructor makes the process's current
 * directory a new temporary folder, and Dispose restores the directory and deletes the folder, so
 * files the window writes on close stay within one test. Controls are found by walking the control
 * tree, and because loading and prices arrive asynchronously every check polls with WaitFor. Each
 * test closes its window in finally, so a failed assertion still closes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.DictionaryViewer.Grids;
using CALRIRIX.DictionaryViewer.Views;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;
using static CALRIRIX.Tests.Ui;

namespace CALRIRIX.Tests
{
  /// <summary>The dictionary window as the launcher creates it, on the MarketServer stand-in.
  /// Each test runs in a folder of its own, where the window keeps its layout (Config/account).</summary>
  [Collection(MarketServerCollection.Name)]
  public class DictionaryTests : IDisposable
  {
    /// <summary>
    /// Component name handed to the launcher's CreateComponent to build the window.
    /// </summary>
    private const string Component = "DictionaryViewer";
    private readonly MarketServerFixture m_server;
    private readonly string m_cwd = Environment.CurrentDirectory;
    /// <summary>
    /// The "N" format gives 32 hex digits with no dashes, so every test instance gets a folder name
    /// of its own.
    /// </summary>
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Dictionary." + Guid.NewGuid().ToString("N"));

    public DictionaryTests(MarketServerFixture server)
    {
      m_server = server;
      Directory.CreateDirectory(m_dir);
      // The current directory is process-wide, so any relative path the window uses from here on
      // resolves inside m_dir.
      Environment.CurrentDirectory = m_dir;
    }

    public void Dispose()
    {
      Environment.CurrentDirectory = m_cwd;
      // Restoring the directory first matters: Windows does not delete a directory that is a
      // process's current directory. The recursive delete also removes whatever the window saved.
      Directory.Delete(m_dir, true);
    }

    private static T Find<T>(Control root, string name = null) where T : Control
    {
      // Returns the first match in the order All yields controls, or null when none matches. With
      // name left null, any control of type T matches.
      return All(root).OfType<T>().FirstOrDefault(c => name == null || c.Name == name);
    }

    private static DictionaryView Open()
    {
      // A null result casts to null and fails the NotNull check. A component of another type
      // throws InvalidCastException here.
      var view = (DictionaryView)L2Application.CreateComponent(Component, "");
      Assert.NotNull(view);
      return view;
    }

    private static void Close(Form view)
    {
      view.Close();
      // The WaitFor result is ignored, so a window that takes more than 5000 ms to close does not
      // fail the test.
      WaitFor(() => view.IsDisposed || !view.Visible, 5000);
    }

    private static CommonControls.TabControl ExchangeTabs(Form view)
    {
      return Find<CommonControls.TabControl>(view, "tabControlTree");
    }

    private static List<string> TabNames(CommonControls.TabControl tabs)
    {
      // Names come in tab order, which matters because the first test compares them as an ordered
      // array.
      return Enumerable.Range(0, tabs.Tabs.Count).Select(i => tabs.Tabs[i].Name).ToList();
    }

    /// <summary>The records the grid shows, in display order.</summary>
    private static List<object> Rows(GridGroupingControl grid)
    {
      // DisplayElements also holds non-record elements, and OfType keeps only record rows. GetData
      // yields the row object bound to each row.
      return grid.Table.DisplayElements.OfType<GridRecordRow>().Select(r => r.GetData()).ToList();
    }

    private static TreeView OpenRestTab(Form view)
    {
      var tabs = ExchangeTabs(view);
      // The indexer gives null until the tab exists, which is what the poll waits on.
      Assert.True(WaitFor(() => tabs.Tabs["ETDs"] != null), "no ETDs tab");
      tabs.Tabs["ETDs"].Select();
      var tree = (TreeView)tabs.Tabs["ETDs"].Control;
      Assert.True(WaitFor(() => tree.Nodes.Count > 0), "the ETDs root level did not load");
      return tree;
    }

    private static GridGroupingControl RestGrid(Form view)
    {
      // Takes the first visible host that contains a grid, then the first grid inside it. First
      // throws InvalidOperationException when no host qualifies.
      return Find<GridGroupingControl>(All(view).OfType<RESTGridHostControl>().First(h => h.Visible && All(h).OfType<GridGroupingControl>().Any()));
    }

    /// <summary>
    /// Returns the Instrument elements of the marketdata.xml file the server fixture reads, so
    /// expected values follow that file rather than being repeated here.
    /// </summary>
    private List<XElement> DataInstruments()
    {
      string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory);
      var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
      // Walks up from the test binaries' folder one parent at a time. Parent is null at the root,
      // which ends the loop and leads to the FileNotFoundException.
      for (; dir != null; dir = dir.Parent)
      {
        string file = Path.Combine(dir.FullName, "stubs", "MarketServer", "marketdata.xml");
        if (File.Exists(file))
          return XDocument.Load(file).Root.Element("Instruments").Elements("Instrument").ToList();
      }
      throw new FileNotFoundException("marketdata.xml");
    }

    [Fact]
    public void TabsAreTheAssetClassesOfTheServersInstruments()
    {
      var view = Open();
      try
      {
        var tabs = ExchangeTabs(view);
        // The comparison is ordered, so the tabs must appear exactly in this sequence. ETDs is
        // filtered out of both the count and the list.
        var expected = new[] { "Bets", "Equities", "Futures", "FX", "HS", "OTC CFDs" };
        // Waits for six non-ETDs tabs. On failure the message lists every tab name found.
        Assert.True(WaitFor(() => TabNames(tabs).Count(n => n != "ETDs") == expected.Length), string.Join(",", TabNames(tabs)));
        Assert.Equal(expected, TabNames(tabs).Where(n => n != "ETDs").ToArray());
      }
      finally
      {
        Close(view);
      }
    }

    [Fact]
    public void FuturesClassListsItsFuturesWithMovingPrices()
    {
      var view = Open();
      try
      {
        var tabs = ExchangeTabs(view);
        Assert.True(WaitFor(() => tabs.Tabs["Futures"] != null));
        tabs.Tabs["Futures"].Select();
        var tree = (L2TreeControl)tabs.Tabs["Futures"].Control;
        // Tree node keys are the path joined with '#', here class then exchange.
        tree.SelectedNode = tree.Nodes["Futures#EUREX"];

        InstrumentGrid futuresGrid = null;
        var expected = DataInstruments().Where(i => (string)i.Attribute("exchange") == "EUREX").Select(i => (string)i.Attribute("symbol")).OrderBy(s => s);
        // The grid is matched by its runtime type name. It must be visible and hold as many rows
        // as the file has instruments for that exchange.
        Assert.True(WaitFor(() => (futuresGrid = All(view).OfType<InstrumentGrid>().FirstOrDefault(g => g.Visible && g.GetType().Name == "FuturesGrid")) != null
                                  && Rows(Find<GridGroupingControl>(futuresGrid)).Count == expected.Count()));
        var grid = Find<GridGroupingControl>(futuresGrid);
        Assert.Equal(expected, Rows(grid).Cast<FuturesRowObject>().Select(r => r.Symbol).OrderBy(s => s));

        // First throws if FDAXM5 is not among the rows.
        var row = Rows(grid).Cast<FuturesRowObject>().First(r => r.Symbol == "FDAXM5");
        // NaN in Bid or Ask means no price has reached the row yet.
        Assert.True(WaitFor(() => !double.IsNaN(row.Bid) && !double.IsNaN(row.Ask)), "no price arrived");
        double bid = row.Bid, ask = row.Ask;
        // Both sides must change from the captured values, so a price update has to touch bid and
        // ask alike.
        Assert.True(WaitFor(() => row.Bid != bid && row.Ask != ask), "the price did not move");
      }
      finally
      {
        Close(view);
      }
    }

    [Fact]
    public void InstrumentSortedIntoViewGetsPrices()
    {
      var view = Open();
      try
      {
        var tabs = ExchangeTabs(view);
        Assert.True(WaitFor(() => tabs.Tabs["Futures"] != null));
        tabs.Tabs["Futures"].Select();
        var tree = (L2TreeControl)tabs.Tabs["Futures"].Control;
        InstrumentGrid futuresGrid = null;
        Assert.True(WaitFor(() => (futuresGrid = All(view).OfType<InstrumentGrid>().FirstOrDefault(g => g.GetType().Name == "FuturesGrid")) != null));
        var grid = Find<GridGroupingControl>(futuresGrid);
        // With this height the first assertion only covers a row that is actually in view.
        grid.TableOptions.RecordRowHeight = 2000; // only the first row is in view
        tree.SelectedNode = tree.Nodes["Futures#EUREX"];
        // The exchange has three instruments, matching the count used in the previous test's data.
        Assert.True(WaitFor(() => futuresGrid.Visible && Rows(grid).Count == 3));
        var first = (FuturesRowObject)Rows(grid)[0];
        Assert.True(WaitFor(() => !double.IsNaN(first.Bid)), "no price for the row in view");

        // two clicks on the Epic header sort it descending, which brings another instrument into view
        var header = grid.TableControl.GetRowBounds(1);
        for (int i = 0; i < 2; i++)
          Invoke(grid.TableControl, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 30, header.Top + header.Height / 2, 0));
        var shown = (FuturesRowObject)Rows(grid)[0];
        // NotSame proves the sort put a different row object at the top.
        Assert.NotSame(first, shown);
        // The grid is refreshed on every poll before the check, so the newly shown row gets
        // redrawn while the test waits for its price.
        Assert.True(WaitFor(() => { grid.Refresh(); return !double.IsNaN(shown.Bid); }), "no price for " + shown.Symbol);
      }
      finally
      {
        Close(view);
      }
    }

    [Fact]
    public void RestTabLoadsLevelsLazilyAndShowsTheBranchSortedByName()
    {
      var view = Open();
      try
      {
        var tree = OpenRestTab(view);
        var cme = tree.Nodes["CME"];
        Assert.NotNull(cme);
        // Before expansion the branch holds only a "Loading..." placeholder, so the next level has
        // not been fetched yet.
        Assert.Equal(new[] { "Loading..." }, cme.Nodes.Cast<TreeNode>().Select(n => n.Text));

        cme.Expand();
        // The level counts as loaded once the placeholder is replaced by real children.
        Assert.True(WaitFor(() => cme.Nodes.Count > 0 && cme.FirstNode.Text != "Loading..."), "the level did not load");
        // The order of the children is checked as well as their names.
        Assert.Equal(new[] { "Future", "Spread" }, cme.Nodes.Cast<TreeNode>().Select(n => n.Text));

        tree.SelectedNode = cme;
        GridGroupingControl grid = null;
        Assert.True(WaitFor(() => (grid = RestGrid(view)) != null && Rows(grid).Count == 3));
        var names = Rows(grid).Cast<ETDsRowObject>().Select(r => r.Name).ToList();
        // OrderBy on strings uses the default comparer, which follows the current culture, so the
        // grid must already be in that order.
        Assert.Equal(names.OrderBy(n => n).ToList(), names);
      }
      finally
      {
        Close(view);
      }
    }

    [Fact]
    public void InstrumentOfAnUnpermissionedExchangeIsGreyed()
    {
      var view = Open();
      try
      {
        var tree = OpenRestTab(view);
        var colours = new Dictionary<string, System.Drawing.Color>();
        GridGroupingControl grid = null;
        Assert.True(WaitFor(() => (grid = RestGrid(view)) != null));
        // The handler runs whenever a Name cell is styled for drawing. It keeps the last back
        // colour seen per symbol, so later repaints overwrite earlier ones.
        grid.QueryCellStyleInfo += (s, e) =>
        {
          if (e.TableCellIdentity.DisplayElement is GridRecordRow record && e.TableCellIdentity.Column?.Name == "Name")
            colours[((ETDsRowObject)record.GetData()).Symbol] = e.Style.BackColor;
        };

        tree.SelectedNode = tree.Nodes["ICE"];
        // Refresh forces a repaint, which is what fires the handler and fills the dictionary.
        Assert.True(WaitFor(() => { grid.Refresh(); return colours.ContainsKey("ZM5"); }));
        // Dark grey marks an instrument whose exchange the user is not permissioned for.
        Assert.Equal(System.Drawing.Color.DarkGray, colours["ZM5"]);

        tree.SelectedNode = tree.Nodes["EUREX"];
        Assert.True(WaitFor(() => { grid.Refresh(); return colours.ContainsKey("FDAXM5"); }));
        // The permissioned exchange's row must keep a colour other than the grey.
        Assert.NotEqual(System.Drawing.Color.DarkGray, colours["FDAXM5"]);
      }
      finally
      {
        Close(view);
      }
    }

    /// <summary>
    /// Replaces the launcher's command sink so commands are recorded in order instead of carried
    /// out.
    /// </summary>
    private class CommandRecorder : IL2ApplicationCommands
    {
      public readonly List<Tuple<string, object>> Actions = new List<Tuple<string, object>>();

      public void Action(string command, object parameter)
      {
        Actions.Add(Tuple.Create(command, parameter));
      }
    }

    [Fact]
    public void DoubleClickRaisesTheL2ScreenCommandWithTheSymbol()
    {
      var recorder = new CommandRecorder();
      // The real sink is saved and restored in finally, so later tests see the launcher's own
      // commands again.
      var saved = L2Application.Commands;
      L2Application.Commands = recorder;
      var view = Open();
      try
      {
        var tree = OpenRestTab(view);
        tree.SelectedNode = tree.Nodes["EUREX"];
        GridGroupingControl grid = null;
        Assert.True(WaitFor(() => (grid = RestGrid(view)) != null && Rows(grid).Count > 0));
        var first = (ETDsRowObject)Rows(grid)[0];

        var body = grid.TableControl;
        // Table row 2 is the first record row below the header, so the double-click lands on
        // Rows(grid)[0].
        var bounds = body.GetRowBounds(2);
        var at = new MouseEventArgs(MouseButtons.Left, 1, 30, bounds.Top + bounds.Height / 2, 0);
        // A press at the same point is sent before the double-click, as a real mouse sends it, so
        // the grid sees the row under the cursor first.
        Invoke(body, "OnMouseDown", at);
        Invoke(body, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, at.X, at.Y, 0));

        // Exactly one command must be raised: L2Screen with that row's symbol.
        Assert.Equal(new[] { Tuple.Create("L2Screen", (object)first.Symbol) }, recorder.Actions);
      }
      finally
      {
        L2Application.Commands = saved;
        Close(view);
      }
    }

    private static void Invoke(Control control, string method, MouseEventArgs e)
    {
      // The method is looked up on Control, so any override in the grid's table control runs
      // through virtual dispatch. A wrong name gives null from GetMethod and a
      // NullReferenceException here.
      typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
    }

    [Fact]
    public void SearchFilteredToFuturesListsOnlyFutures()
    {
      var view = Open();
      try
      {
        // The Search tab belongs to the outer "hostTabs" tab control, not to the exchange tabs.
        var outer = Find<CommonControls.TabControl>(view, "hostTabs");
        outer.Tabs["Search"].Select();
        var filter = Find<SearchFilterControl>(view);
        var boxes = All(filter).OfType<CheckBox>().ToList();
        // The box is picked by its Tag. First throws if no box carries "FUTURES".
        var futures = boxes.First(b => (string)b.Tag == "FUTURES");
        Assert.True(WaitFor(() => futures.Visible), "the filter was not set up");
        // Only the other visible boxes are unchecked; the FUTURES box keeps whatever state the
        // filter set up.
        foreach (var box in boxes.Where(b => b != futures && b.Visible))
          box.Checked = false;

        // The single letter "o" matches many instruments, so the result is non-empty and mixes
        // types unless the filter works.
        Find<SearchEntryControl>(view).SearchText = "o";
        var results = Find<SearchResultsControl>(view);
        List<object> listed = null;
        // Rows are gathered from every visible results grid, so results split over several grids
        // are all checked.
        Assert.True(WaitFor(() => (listed = All(results).OfType<SearchResultsGridControl>().Where(s => s.Visible)
          .SelectMany(s => Rows(Find<GridGroupingControl>(s))).ToList()).Count > 0));

        Assert.All(listed, row => Assert.IsType<FuturesRowObject>(row));
        var symbols = listed.Cast<FuturesRowObject>().Select(r => r.Symbol).ToList();
        // Expected rows are instruments of type Future or Spread whose symbol or name contains "o"
        // in any case. Both types are listed as futures rows.
        var expected = DataInstruments().Where(i => ((string)i.Attribute("type") == "Future" || (string)i.Attribute("type") == "Spread")
                                                    && (((string)i.Attribute("symbol")).IndexOf("o", StringComparison.OrdinalIgnoreCase) >= 0
                                                        || ((string)i.Attribute("name")).IndexOf("o", StringComparison.OrdinalIgnoreCase) >= 0))
          .Select(i => (string)i.Attribute("symbol"));
        Assert.Equal(expected.OrderBy(s => s), symbols.OrderBy(s => s));
      }
      finally
      {
        Close(view);
      }
    }

    /// <summary>
    /// WebClient.UploadString sends a POST with an empty body to the server's http port. A failing
    /// status surfaces as a WebException.
    /// </summary>
    private void PostInstrumentUpdate(string query)
    {
      using (var client = new System.Net.WebClient())
        client.UploadString("http://127.0.0.1:" + m_server.Port("http") + "/instrumentupdates?" + query, "");
    }

    [Fact]
    public void RestTreeFollowsAnInstrumentAddedAndRemovedOnTheServer()
    {
      var view = Open();
      try
      {
        var tree = OpenRestTab(view);
        var eurex = tree.Nodes["EUREX"];
        eurex.Expand();
        Assert.True(WaitFor(() => eurex.Nodes["Future"] != null));
        var futures = eurex.Nodes["Future"];
        futures.Expand();
        Assert.True(WaitFor(() => futures.Nodes.Count > 0 && futures.FirstNode.Text != "Loading..."));
        int before = futures.Nodes.Count;
        tree.SelectedNode = futures;
        var tabs = ExchangeTabs(view);
        var futuresTree = (L2TreeControl)tabs.Tabs["Futures"].Control;
        futuresTree.SelectedNode = futuresTree.Nodes["Futures#EUREX"];

        PostInstrumentUpdate("action=add&symbol=ZZTEST&name=Test%20Future&exchange=EUREX&type=Future&currency=EUR&expiry=2027-01-15");
        // Leaf nodes carry the symbol in Tag.
        Assert.True(WaitFor(() => futures.Nodes.Cast<TreeNode>().Any(n => (string)n.Tag == "ZZTEST")), "the added instrument is not shown");
        // The class tree must hold exactly one node keyed by the full path
        // class#exchange#type#symbol, searched through all levels.
        Assert.True(WaitFor(() => futuresTree.Nodes.Find("Futures#EUREX#Future#ZZTEST", true).Length == 1), "the Futures class did not get it");
        // Pending window messages are processed first, so any selection or tab change the add
        // caused has already happened when the next three assertions run.
        Application.DoEvents();
        Assert.Equal("ETDs", tabs.Tabs[tabs.SelectedTabIndex].Name);
        // The add must leave the tab, the ETDs selection and the class tree's selection as they
        // were.
        Assert.Same(futures, tree.SelectedNode);
        Assert.Equal("Futures#EUREX", futuresTree.SelectedNode?.Name);

        PostInstrumentUpdate("action=remove&symbol=ZZTEST");
        Assert.True(WaitFor(() => !futures.Nodes.Cast<TreeNode>().Any(n => (string)n.Tag == "ZZTEST")), "the removed instrument is still shown");
        // Removal must keep the same branch node object and bring the child count back to its
        // value before the add.
        Assert.Same(futures, eurex.Nodes["Future"]);
        Assert.Equal(before, futures.Nodes.Count);
      }
      finally
      {
        Close(view);
      }
    }

    [Fact]
    public void LeafSelectedAfterItsBranchKeepsItsRowOnALiveAdd()
    {
      var view = Open();
      try
      {
        var tree = OpenRestTab(view);
        var eurex = tree.Nodes["EUREX"];
        tree.SelectedNode = eurex;
        GridGroupingControl grid = null;
        // More than one row shows that the exchange listing is loaded before the leaf is chosen.
        Assert.True(WaitFor(() => (grid = RestGrid(view)) != null && Rows(grid).Count > 1));
        eurex.Expand();
        Assert.True(WaitFor(() => eurex.Nodes["Future"] != null));
        var futures = eurex.Nodes["Future"];
        futures.Expand();
        Assert.True(WaitFor(() => futures.Nodes.Cast<TreeNode>().Any(n => (string)n.Tag == "FDAXM5")));
        tree.SelectedNode = futures.Nodes.Cast<TreeNode>().First(n => (string)n.Tag == "FDAXM5");
        // Selecting the leaf narrows the grid to that one instrument.
        Assert.True(WaitFor(() => Rows(grid).Count == 1));

        PostInstrumentUpdate("action=add&symbol=ZZLEAF&name=Leaf%20Future&exchange=EUREX&type=Future&currency=EUR&expiry=2027-01-15");
        Assert.True(WaitFor(() => futures.Nodes.Cast<TreeNode>().Any(n => (string)n.Tag == "ZZLEAF")), "the added instrument is not shown");
        // WaitFor returns true if the count changes within 1000 ms, so Assert.False requires the
        // single row to stay for that whole second.
        Assert.False(WaitFor(() => Rows(grid).Count != 1, 1000), "the leaf row was replaced by the branch listing");
        Assert.Equal("FDAXM5", ((ETDsRowObject)Rows(grid)[0]).Symbol);
      }
      finally
      {
        // The instrument is removed in finally so it does not stay on the server for later tests.
        PostInstrumentUpdate("action=remove&symbol=ZZLEAF");
        Close(view);
      }
    }

    [Fact]
    public void LiveAddOnAClassTabNotShownShowsTheRowOnceSelectedAndRemoveTakesItAwayWithItsBranch()
    {
      var view = Open();
      try
      {
        var tabs = ExchangeTabs(view);
        Assert.True(WaitFor(() => tabs.Tabs["Futures"] != null && tabs.Tabs["Equities"] != null));
        tabs.Tabs["Futures"].Select();
        var tree = (L2TreeControl)tabs.Tabs["Futures"].Control;
        // Find throws IndexOutOfRangeException through [0] if the branch is missing.
        tree.SelectedNode = tree.Nodes.Find("Futures#EUREX#Future", true)[0];
        // True when any visible futures grid has a row for the symbol. The hidden grids of other
        // tabs are ignored.
        Func<string, bool> shows = symbol => All(view).OfType<InstrumentGrid>().Where(g => g.Visible && g.GetType().Name == "FuturesGrid")
          .Any(g => Rows(Find<GridGroupingControl>(g)).Cast<FuturesRowObject>().Any(r => r.Symbol == symbol));
        Func<bool> shown = () => shows("ZZROW");

        // The Futures tab is hidden while the add arrives, so the row must appear only after the
        // tab is shown again.
        tabs.Tabs["Equities"].Select();
        PostInstrumentUpdate("action=add&symbol=ZZROW&name=Row%20Future&exchange=EUREX&type=Future&currency=EUR&expiry=2027-01-15");
        Assert.True(WaitFor(() => tree.Nodes.Find("Futures#EUREX#Future#ZZROW", true).Length == 1), "the Futures tree did not get it");
        Application.DoEvents();
        tabs.Tabs["Futures"].Select();
        Assert.True(WaitFor(shown), "the added instrument has no row");
        PostInstrumentUpdate("action=remove&symbol=ZZROW");
        Assert.True(WaitFor(() => !shown()), "the removed instrument keeps its row");
        // Removing an instrument must not move the selection off its branch.
        Assert.Equal("Futures#EUREX#Future", tree.SelectedNode?.Name);

        // the selected branch goes with its last instrument: its rows go, on the tab shown and on one shown later
        foreach (bool hidden in new[] { false, true })
        {
          PostInstrumentUpdate("action=add&symbol=ZZGONE&name=Gone%20Future&exchange=ZZX&type=Future&currency=EUR&expiry=2027-01-15");
          Assert.True(WaitFor(() => tree.Nodes.Find("Futures#ZZX#Future", true).Length == 1), "no new branch");
          tree.SelectedNode = tree.Nodes.Find("Futures#ZZX#Future", true)[0];
          Assert.True(WaitFor(() => shows("ZZGONE")), "the new branch has no row");
          if (hidden)
            tabs.Tabs["Equities"].Select();
          PostInstrumentUpdate("action=remove&symbol=ZZGONE");
          Assert.True(WaitFor(() => tree.Nodes.Find("Futures#ZZX", true).Length == 0), "the branch stays");
          Application.DoEvents();
          tabs.Tabs["Futures"].Select();
          // Assert.False over 1000 ms requires that no stale row shows up after the tab is shown
          // again.
          Assert.False(WaitFor(() => shows("ZZGONE"), 1000), "the rows of a branch gone stay (hidden: " + hidden + ")");
        }
      }
      finally
      {
        Close(view);
      }
    }

    [Fact]
    public void LayoutSavedOnCloseComesBackOnTheNextOpen()
    {
      var view = Open();
      var tabs = ExchangeTabs(view);
      Assert.True(WaitFor(() => tabs.Tabs["FX"] != null && tabs.Tabs["Equities"] != null));
      tabs.Tabs["FX"].Select();
      // Closing writes the layout into this test's folder, and the second Open reads it back from
      // there since the current directory is unchanged.
      Close(view);

      view = Open();
      try
      {
        tabs = ExchangeTabs(view);
        Assert.True(WaitFor(() => tabs.Tabs["FX"] != null && tabs.Tabs["Equities"] != null));
        // The saved layout must bring back FX as the selected tab.
        Assert.Equal("FX", tabs.Tabs[tabs.SelectedTabIndex]?.Name);
      }
      finally
      {
        Close(view);
      }
    }
  }
}
