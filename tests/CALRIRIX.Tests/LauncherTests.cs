/*
 * Tests the launcher and main window: the saved layout, the history list, the main window's state
 * across a restart, creating, closing, saving and restoring plug-in screens, and two small
 * controls. Each test gets a temp folder holding the log, the layout file and a Components.xml
 * that registers only TestPlugin under the name TEST. The constructor points Logger, Layout and
 * L2Application at these files and reloads the components. Dispose shuts open components down,
 * resets the log and component file paths, reloads, and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.MainUI;
using Xunit;
using Logger = CALRIRIX.GeneralFunctionLibrary.Logger.Logger;

namespace CALRIRIX.Tests
{
  /// <summary>A plug-in screen as the launcher creates it, recording what it was handed.</summary>
  public class TestPlugin : Form, IL2DotNetLauncherPlugin
  {
    public event EventHandler PluginClosed;
    /// <summary>
    /// Filled through the write-only PluginParam, so a test can read what the launcher passed in.
    /// </summary>
    public PluginParameters Received;
    public string UniqueID { get; set; }
    public PluginParameters PluginParam { set { Received = value; } }
    /// <summary>
    /// Explicit implementation reporting the form's own Location, which the launcher reads when it
    /// saves open components.
    /// </summary>
    Point IL2DotNetLauncherPlugin.Location => Location;
    public string DataID => "Test";
    public bool RestoreLocationAfterShutdown => true;
    public bool RestoreSizeAfterShutdown => false;
    public bool RepositionAllowed => true;

    /// <summary>
    /// Raises PluginClosed as a plug-in closing itself would; the launcher is expected to close and
    /// dispose the form in response.
    /// </summary>
    public void RaisePluginClosed()
    {
      PluginClosed?.Invoke(this, EventArgs.Empty);
    }
  }

  public class LauncherTests : IDisposable
  {
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "launcher-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Saved by the field initialisers before the constructor changes them, so Dispose can set them
    /// back.
    /// </summary>
    private readonly string m_logFile = Logger.LogFile;
    private readonly string m_componentsFile = L2Application.ComponentsFile;

    public LauncherTests()
    {
      Directory.CreateDirectory(m_dir);
      Logger.LogFile = Path.Combine(m_dir, "test.log");
      Layout.FilePath = Path.Combine(m_dir, "MainUILayout.cfg");
      File.WriteAllText(Path.Combine(m_dir, "Components.xml"),
        "<Components><Component Name=\"TEST\" Caption=\"Test\" Assembly=\"CALRIRIX.Tests\" Type=\"CALRIRIX.Tests.TestPlugin\" /></Components>");
      L2Application.ComponentsFile = Path.Combine(m_dir, "Components.xml");
      // Reloads so that CreateComponent knows TEST from the new file.
      L2Application.ReloadComponents();
    }

    public void Dispose()
    {
      // Shuts down plug-ins a test left open before the component list is switched back.
      L2Application.ShutdownComponents();
      Logger.LogFile = m_logFile;
      L2Application.ComponentsFile = m_componentsFile;
      L2Application.ReloadComponents();
      Directory.Delete(m_dir, true);
    }

    private static string[] Keys(HistoryList list)
    {
      // Lists keys in list order, marking pinned ones with a trailing *, for example A* for a
      // pinned A.
      return list.Select(i => i.Key + (list.IsPinned(i) ? "*" : "")).ToArray();
    }

    [Fact]
    public void Layout_SavedAndLoaded_KeepsToolbarsOptionsAndHistories()
    {
      Layout layout = new Layout { AutoHide = true, AlwaysOnTop = true, ShowToolText = true, IconSet = L2ToolStripButton.IconSets.Small };
      layout.Toolbars = new List<Layout.Toolbar> { new Layout.Toolbar("A", true, new Point(1, 2)), new Layout.Toolbar("B", false, new Point(30, 4)) };
      foreach (string key in new[] { "VOD.L", "BP.L", "AAPL.O", "EURUSD" })
        layout.L2HistoryList.Add(new HistoryItem(key, key));
      layout.L2HistoryList.Pin(new HistoryItem("BP.L", "BP.L"));
      layout.ChartsHistoryList.Add(new HistoryItem("GBPUSD", "GBPUSD"));

      Layout.Save(layout);
      Layout loaded = Layout.Load();

      Assert.True(loaded.AutoHide && loaded.AlwaysOnTop && loaded.ShowToolText);
      Assert.Equal(L2ToolStripButton.IconSets.Small, loaded.IconSet);
      // Toolbars are compared as name, visibility and location strings, the location as
      // Point.ToString writes it.
      Assert.Equal(new[] { "A:True:{X=1,Y=2}", "B:False:{X=30,Y=4}" }, loaded.Toolbars.Select(t => t.Name + ":" + t.Visible + ":" + t.Location).ToArray());
      // The loaded L2 history has the pinned BP.L first, then the others newest first.
      Assert.Equal(new[] { "BP.L*", "EURUSD", "AAPL.O", "VOD.L" }, Keys(loaded.L2HistoryList));
      Assert.Equal(new[] { "GBPUSD" }, Keys(loaded.ChartsHistoryList));
    }

    [Fact]
    public void HistoryList_PastMaxSize_DropsOldestUnpinnedAndKeepsPinned()
    {
      // Max size is 3. Trace: A is pinned; B, C and D take the list past 3, so B, the oldest
      // unpinned item, is dropped; adding C again keeps one C, now the newest.
      HistoryList list = new HistoryList(3);
      list.Add(new HistoryItem("A", "A"));
      list.Pin(new HistoryItem("A", "A"));
      foreach (string key in new[] { "B", "C", "D" })
        list.Add(new HistoryItem(key, key));
      list.Add(new HistoryItem("C", "C"));

      Assert.Equal(new[] { "A*", "C", "D" }, Keys(list));
    }

    [Fact]
    public void MainWindow_LayoutSurvivesRestart()
    {
      MainForm first = new MainForm();
      first.Show();
      first.Location = new Point(120, 80);
      first.CurrentLayout.AlwaysOnTop = true;
      // Closing is expected to save the layout, including location and AlwaysOnTop, to the temp
      // folder's layout file, which the second window reads back when shown.
      first.Close();

      MainForm second = new MainForm();
      second.Show();
      Assert.Equal(new Point(120, 80), second.Location);
      Assert.True(second.TopMost);
      second.Close();
    }

    [Fact]
    public void CreateComponent_RegisteredName_ShowsPluginWithItsParameters_AndClosesItOnPluginClosed()
    {
      TestPlugin plugin = L2Application.CreateComponent("TEST", "<ID>7</ID>") as TestPlugin;

      Assert.NotNull(plugin);
      Assert.True(plugin.Visible);
      Assert.Equal("<ID>7</ID>", plugin.Received.Parameters);
      Assert.False(string.IsNullOrEmpty(plugin.UniqueID));
      Assert.Contains(plugin, L2Application.OpenComponents);

      plugin.RaisePluginClosed();
      // Pumps messages up to 50 times until the form is disposed, so the close need not finish
      // inside RaisePluginClosed.
      for (int i = 0; i < 50 && !plugin.IsDisposed; i++)
        Application.DoEvents();
      Assert.True(plugin.IsDisposed);
      Assert.DoesNotContain(plugin, L2Application.OpenComponents);
    }

    [Fact]
    public void CreateComponent_UnknownName_IsLoggedAndCreatesNothing()
    {
      Assert.Null(L2Application.CreateComponent("NO_SUCH_SCREEN", ""));
      Assert.Empty(L2Application.OpenComponents);
      // The unknown name must appear in the log file the constructor set up.
      Assert.Contains("NO_SUCH_SCREEN", File.ReadAllText(Logger.LogFile));
    }

    [Fact]
    public void OpenComponents_AreRestoredAtNextStart_WhereTheyWere()
    {
      TestPlugin plugin = (TestPlugin)L2Application.CreateComponent("TEST", "<ID>7</ID>");
      plugin.Location = new Point(210, 140);
      string file = Path.Combine(m_dir, "OpenComponents.xml");
      // Writes the open components to a file; after shutdown, RestoreComponents must recreate them
      // from it with the same type, location, UniqueID and parameters.
      L2Application.SaveLaunchDetails(file);
      L2Application.ShutdownComponents();
      Assert.Empty(L2Application.OpenComponents);

      L2Application.RestoreComponents(file);

      TestPlugin restored = Assert.IsType<TestPlugin>(Assert.Single(L2Application.OpenComponents));
      Assert.Equal(new Point(210, 140), restored.Location);
      Assert.Equal(plugin.UniqueID, restored.UniqueID);
      Assert.Equal("<ID>7</ID>", restored.Received.Parameters);
    }

    [Fact]
    public void SearchBox_ShowsHintOnlyWhileEmptyAndUnfocused()
    {
      using (Form form = new Form())
      {
        ToolStripSearchBox box = new ToolStripSearchBox();
        ToolStrip strip = new ToolStrip();
        strip.Items.Add(box);
        Button other = new Button { Dock = DockStyle.Bottom };
        form.Controls.Add(other);
        form.Controls.Add(strip);
        form.Show();
        // The hint is the first child control of the search box's text box.
        Control hint = box.TextBox.Controls[0];
        Assert.True(hint.Visible);

        box.TextBox.Focus();
        Application.DoEvents();
        Assert.False(hint.Visible);
        box.Text = "VOD.L";
        other.Focus();
        Application.DoEvents();
        Assert.False(hint.Visible);

        // Cleared, focused and then left, so the hint must come back once the empty box loses
        // focus.
        box.Text = "";
        box.TextBox.Focus();
        other.Focus();
        Application.DoEvents();
        Assert.True(hint.Visible);
      }
    }

    [Fact]
    public void ScrollablePictureBox_ShowsScrollBarsOnlyForImageLargerThanTheBox()
    {
      using (Form form = new Form())
      {
        ScrollablePictureBox box = new ScrollablePictureBox();
        form.Controls.Add(box);
        form.Show();
        Control hBar = box.Controls.OfType<HScrollBar>().Single();
        Control vBar = box.Controls.OfType<VScrollBar>().Single();

        // A 90x90 image in a 100x100 box shows neither bar; 110x60 in 100x101 exceeds only the
        // width, so only the horizontal bar shows.
        box.Image = new Bitmap(90, 90);
        box.Size = new Size(100, 100);
        Assert.False(hBar.Visible || vBar.Visible);

        box.Image = new Bitmap(110, 60);
        box.Size = new Size(100, 101);
        Assert.True(hBar.Visible);
        Assert.False(vBar.Visible);
      }
    }
  }
}
