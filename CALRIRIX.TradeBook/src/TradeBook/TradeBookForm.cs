/*
 * Hosts a set of trade book views as tabs in a launcher plugin window, rebuilding them from the
 * persisted layout on load and saving them on close or application shutdown. The constructor
 * translates captions and registers config options. On the first instance in the process, it also
 * builds one view and destroys it immediately, recording this in a static flag. On load, one tab
 * is created per saved configuration, and only the selected tab loads its data eagerly. Other tabs
 * load their data when first selected. Config changes and the sound and heatmap settings are
 * pushed to each tab's control, and a lock-guarded closed flag makes the closing teardown run
 * once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.TradeBook.Controls;
using CALRIRIX.TradeBook.Utils;

namespace CALRIRIX.TradeBook
{
	public class TradeBookForm : SnapableForm, IL2DotNetLauncherPlugin3, IL2DotNetLauncherPlugin, IL2PluginConfig
	{
		public TradeBookForm()
		{
			InitializeComponent();
			PerformTranslations();
			SetupConfig();
			// _jitIsDone is static, so the throwaway view below is built at most once per process
			// rather than once per form.
			if (TradeBookForm._jitIsDone)
			{
				return;
			}
			// The view uses the fallback tab name and no saved configuration, and the flag is set
			// only after Destroy returns.
			using (TradeBookControl tradeBookControl = CreateDefaultTradeBookView(_defaultTabName, true, false))
			{
				tradeBookControl.Destroy();
				TradeBookForm._jitIsDone = true;
			}
		}

		private void PerformTranslations()
		{
			// With no entry assembly, the English defaults in the fields stay in place and the
			// title keeps the text set in InitializeComponent.
			if (System.Reflection.Assembly.GetEntryAssembly() == null)
			{
				return;
			}
			Translator instance = Translator.Instance;
			base.Text = instance.GetSafeWord("TradeBook_Title");
			_defaultTabName = instance.GetWord("TradeBook_DefaultTradeBook");
			_tabNameTemplate = instance.GetWord("TradeBook_Title");
			_newTradeBookView = instance.GetWord("TradeBook_NewTradeBookView");
		}

		/// <summary>
		/// Reads the closed flag under _closedLock without changing it, so shutdown can tell
		/// whether closing has already begun.
		/// </summary>
		private bool IsClosedTrue()
		{
			object closedLock = _closedLock;
			bool result;
			lock (closedLock)
			{
				if (_closed)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// This is an atomic test-and-set: only the first caller gets false and marks the form
		/// closed, and every later call returns true.
		/// </summary>
		private bool IsClosedTrueAndSet()
		{
			object closedLock = _closedLock;
			bool result;
			lock (closedLock)
			{
				if (_closed)
				{
					result = true;
				}
				else
				{
					_closed = true;
					result = false;
				}
			}
			return result;
		}

		private void TradeBookForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Teardown runs only on the first close. The layout is saved while the tab controls
			// still exist, and only then are they destroyed.
			if (!IsClosedTrueAndSet())
			{
				Console.WriteLine("TradeBookForm_FormClosing - >>> Saving Layout");
				SaveLayout();
				Console.WriteLine("TradeBookForm_FormClosing - <<< Saving Layout");
				CALRIRIX.Business.TradeBook.TradeBook instance = CALRIRIX.Business.TradeBook.TradeBook.Instance;
				instance.EnablePriceUpdates = false;
				for (int i = 0; i < tabControl.Tabs.Count; i++)
				{
					Tab tab = tabControl.Tabs[i];
					TradeBookControl tradeBookControl = (TradeBookControl)tab.Control;
					tradeBookControl.Destroy();
				}
				tabControl.Destroy();
				// When PluginClosed has subscribers, the close is cancelled and each handler is
				// started asynchronously via BeginInvoke with the same sender and args. A later
				// close skips teardown because the flag is already set.
				if (PluginClosed != null)
				{
					e.Cancel = true;
					foreach (EventHandler handler in PluginClosed.GetInvocationList())
					{
						handler.BeginInvoke(sender, e, null, handler);
					}
				}
			}
		}

		private TradeBookControl CreateDefaultTradeBookView(string name, bool useLazyLoading, bool forceLoadOnDemand)
		{
			return CreateTradeBook(name, null, useLazyLoading, forceLoadOnDemand);
		}

		/// <summary>
		/// Replaces the global Syncfusion grid engine factory with a TradeBookGridEngineFactory
		/// only while the control is constructed, then puts the previous factory back so grids
		/// created elsewhere keep it.
		/// </summary>
		private TradeBookControl CreateTradeBook(string name, TradeBookConfiguration tradeBookConfiguration, bool useLazyLoading, bool forceLoadOnDemand)
		{
			Syncfusion.Windows.Forms.Grid.Grouping.GridEngineFactoryBase factory = Syncfusion.Windows.Forms.Grid.Grouping.GridEngineFactory.Factory;
			Syncfusion.Windows.Forms.Grid.Grouping.GridEngineFactory.Factory = new TradeBookGridEngineFactory();
			TradeBookControl tradeBookControl = new TradeBookControl(this, name, tradeBookConfiguration, useLazyLoading, forceLoadOnDemand, this._pluginConfigOptions);
			Syncfusion.Windows.Forms.Grid.Grouping.GridEngineFactory.Factory = factory;
			tradeBookControl.Dock = DockStyle.Fill;
			return tradeBookControl;
		}

		/// <summary>
		/// Gathers each tab's configuration, skipping tabs whose control returns null. It saves
		/// these with the selected index and the sound and heatmap options, then saves the order
		/// comments.
		/// </summary>
		private void SaveLayout()
		{
			int count = tabControl.Tabs.Count;
			System.Collections.Generic.List<TradeBookConfiguration> list = new System.Collections.Generic.List<TradeBookConfiguration>(count - 1);
			for (int i = 0; i < count; i++)
			{
				Tab tab = tabControl.Tabs[i];
				TradeBookControl tradeBookControl = (TradeBookControl)tab.Control;
				TradeBookConfiguration configuration = tradeBookControl.GetConfiguration();
				if (configuration != null)
				{
					// The configuration is stamped with the tab's current name, so a renamed tab
					// is persisted under its new name.
					configuration.Name = tab.Name;
					list.Add(configuration);
				}
			}
			Persister.Save(
				list.ToArray(),
				tabControl.SelectedTabIndex,
				_useSoundNotification,
				TradeBookOptions.UseCustomSoundFile,
				TradeBookOptions.CustomSoundFile,
				TradeBookOptions.UseCustomOCSoundFile,
				TradeBookOptions.CustomOCSoundFile,
				TradeBookOptions.ShowHeatmap,
				TradeBookOptions.BlinkInterval
			);
			this.SaveComments();
		}

		/// <summary>
		/// Turns the business trade book's order-id-to-comment map into OrderComment records for
		/// CommentPersister, in the dictionary's enumeration order.
		/// </summary>
		public void SaveComments()
		{
			global::System.Collections.Generic.Dictionary<string, string> orderSequencesWithComments = CALRIRIX.Business.TradeBook.TradeBook.Instance.GetOrderSequencesWithComments();
			System.Collections.Generic.List<OrderComment> list = new System.Collections.Generic.List<OrderComment>();
			foreach (System.Collections.Generic.KeyValuePair<string, string> keyValuePair in orderSequencesWithComments)
			{
				OrderComment orderComment = new OrderComment();
				orderComment.OrderId = keyValuePair.Key;
				orderComment.Comment = keyValuePair.Value;
				list.Add(orderComment);
			}
			CommentPersister.Save(list.ToArray());
		}

		/// <summary>
		/// Restores the static options first and then rebuilds the tabs. The tab named
		/// _defaultTabName is always added first, using its saved configuration if there is one,
		/// and the other saved tabs follow in their stored order.
		/// </summary>
		private void LoadLayout()
		{
			int selectedTabIndex;
			bool useSoundNotification;
			bool useCustomSoundFile;
			string customSoundFile;
			bool useCustomOCSoundFile;
			string customOCSoundFile;
			bool showHeatMap;
			int blinkInterval;
			TradeBookConfiguration[] configurations = Persister.Load(out selectedTabIndex, out useSoundNotification, out useCustomSoundFile, out customSoundFile, out useCustomOCSoundFile, out customOCSoundFile, out showHeatMap, out blinkInterval);
			TradeBookOptions.UseCustomSoundFile = useCustomSoundFile;
			TradeBookOptions.CustomSoundFile = customSoundFile;
			TradeBookOptions.UseCustomOCSoundFile = useCustomOCSoundFile;
			TradeBookOptions.CustomOCSoundFile = customOCSoundFile;
			TradeBookOptions.ShowHeatmap = showHeatMap;
			TradeBookOptions.BlinkInterval = blinkInterval;
			try
			{
				TradeBookConfiguration tradeBookConfiguration = null;
				foreach (TradeBookConfiguration tradeBookConfiguration2 in configurations)
				{
					if (tradeBookConfiguration2.Name == _defaultTabName)
					{
						tradeBookConfiguration = tradeBookConfiguration2;
						break;
					}
				}
				// Only the selected tab skips lazy loading and is forced to load. For example,
				// with selectedTabIndex 2 and saved tabs Default, A and B, Default and A are lazy,
				// while B (i == 2) is loaded on demand.
				bool useLazyLoading = selectedTabIndex != 0;
				bool forceLoadOnDemand = selectedTabIndex == 0;
				bool visible = selectedTabIndex == 0;
				tabControl.Tabs.Add(_defaultTabName, CreateTradeBook(_defaultTabName, tradeBookConfiguration, useLazyLoading, forceLoadOnDemand), visible, -1);
				// i starts at 1 because the default tab occupies index 0, so i matches each
				// non-default tab's position in the tab control.
				int i = 1;
				foreach (TradeBookConfiguration tradeBookConfiguration3 in configurations)
				{
					if (tradeBookConfiguration3.Name != _defaultTabName)
					{
						tabControl.Tabs.Add(tradeBookConfiguration3.Name, CreateTradeBook(tradeBookConfiguration3.Name, tradeBookConfiguration3, i != selectedTabIndex, i == selectedTabIndex));
						i++;
					}
				}
			}
			catch (Exception ex)
			{
				// A failure part-way keeps the tabs added so far, and selection, sound setting and
				// comments are still restored below.
				Logger.Log(LogLevel.Error, "Error while restoring trade book layout", ex);
			}
			// With no saved configurations, only the default tab exists, so index 0 is selected
			// whatever index was stored.
			if (configurations.Length != 0)
			{
				tabControl.SelectedTabIndex = selectedTabIndex;
			}
			else
			{
				tabControl.SelectedTabIndex = 0;
			}
			// This is set after the tabs exist so that the setter reaches every control.
			UseSoundNotification = useSoundNotification;
			TradeBookForm.LoadComments();
		}

		private static void LoadComments()
		{
			OrderComment[] comments = CommentPersister.Load();
			CALRIRIX.Business.TradeBook.TradeBook instance = CALRIRIX.Business.TradeBook.TradeBook.Instance;
			foreach (OrderComment orderComment in comments)
			{
				instance.SetOrderComment(orderComment.OrderId, orderComment.Comment);
			}
		}

		/// <summary>
		/// The setter pushes the value to every tab's control, loaded or not.
		/// </summary>
		public bool UseSoundNotification
		{
			get
			{
				return this._useSoundNotification;
			}
			set
			{
				this._useSoundNotification = value;
				for (int i = tabControl.Tabs.Count, j = 0; j < i; j++)
				{
					Tab tab = tabControl.Tabs[j];
					TradeBookControl tradeBookControl = (TradeBookControl)tab.Control;
					tradeBookControl.UseSoundNotification = this._useSoundNotification;
				}
			}
		}

		/// <summary>
		/// The value lives in the static TradeBookOptions, and the setter applies it only to
		/// controls that are already loaded.
		/// </summary>
		public bool ShowHeatmap
		{
			get
			{
				return TradeBookOptions.ShowHeatmap;
			}
			set
			{
				TradeBookOptions.ShowHeatmap = value;
				for (int i = tabControl.Tabs.Count, j = 0; j < i; j++)
				{
					Tab tab = tabControl.Tabs[j];
					TradeBookControl tradeBookControl = (TradeBookControl)tab.Control;
					if (tradeBookControl.IsLoaded)
					{
						tradeBookControl.SetHeatmapMode(TradeBookOptions.ShowHeatmap);
					}
				}
			}
		}

		/// <summary>
		/// Tab names must be set before LoadLayout adds tabs. _isInitialized is set before the
		/// manual selection call, so selection events raised during LoadLayout are ignored and only
		/// this call loads the selected tab.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			tabControl.DefaultTabName = _defaultTabName;
			tabControl.BlankTabName = _newTradeBookView;
			LoadLayout();
			CALRIRIX.Business.TradeBook.TradeBook.Instance.EnablePriceUpdates = TradeBookOptions.ShowHeatmap;
			Visible = true;
			BringToFront();
			_isInitialized = true;
			tabControl_SelectionChanged(this, new SelectionChangedEventArgs(0, 0));
		}

		private void tabControl_TabAdding(object sender, TabAddingEventArgs e)
		{
			// A new tab is named from the template plus one more than the current tab count. For
			// example, three tabs give "Trade Book 4", so after removals a name can repeat an
			// existing one.
			string name = _tabNameTemplate + " " + (tabControl.Tabs.Count + 1).ToString();
			TradeBookControl tradeBookControl = CreateDefaultTradeBookView(name, false, true);
			e.Name = name;
			e.Control = tradeBookControl;
		}

		/// <summary>
		/// Loads the selected tab's data the first time it is shown, and does nothing until
		/// MainForm_Load finishes.
		/// </summary>
		private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!_isInitialized)
			{
				return;
			}
			Tab selectedTab = tabControl.SelectedTab;
			if (selectedTab == null)
			{
				return;
			}
			TradeBookControl tradeBookControl = (TradeBookControl)selectedTab.Control;
			if (tradeBookControl == null)
			{
				return;
			}
			if (!tradeBookControl.IsLoaded)
			{
				tradeBookControl.LoadData(true);
			}
		}

		/// <summary>
		/// Registers plugin config keys with defaults and change callbacks, plus the global
		/// FXNotional option. The same options object is passed to every control created
		/// afterwards.
		/// </summary>
		private void SetupConfig()
		{
			this._pluginConfigOptions.AddConfigOption("TradebookDiffFromTouch", "false", new PluginConfigChangeEventDelegate(this.UpdateDiffFromTouch));
			this._pluginConfigOptions.AddConfigOption("TradebookBlinkInterval", "2", new PluginConfigChangeEventDelegate(this.UpdateBlinkInterval));
			this._pluginConfigOptions.AddConfigOption("TradebookCustomSoundOrders", "", new PluginConfigChangeEventDelegate(UpdateCustomSoundOrders));
			this._pluginConfigOptions.AddConfigOption("TradebookCustomSoundTradeReport", "", new PluginConfigChangeEventDelegate(UpdateCustomSoundTradeReport));
			this._pluginConfigOptions.SubscribeToGlobalConfigOption("FXNotional", new PluginConfigChangeEventDelegate(FXNotionalConfigChanged));
		}

		/// <summary>
		/// Only the exact string "True" turns on FX size multiplication, and any other value,
		/// including "true", turns it off.
		/// </summary>
		private void FXNotionalConfigChanged(string configOptionName, string configOptionValue)
		{
			for (int i = 0; i < tabControl.Tabs.Count; i++)
			{
				(tabControl.Tabs[i].Control as TradeBookControl).MultiplyFXSize = (configOptionValue == "True");
			}
		}

		/// <summary>
		/// This handler and the three below forward the key and value unchanged to every tab's
		/// control.
		/// </summary>
		private void UpdateDiffFromTouch(string key, string val)
		{
			for (int i = 0; i < tabControl.Tabs.Count; i++)
			{
				(tabControl.Tabs[i].Control as TradeBookControl).UpdateDiffFromTouch(key, val);
			}
		}

		private void UpdateBlinkInterval(string key, string val)
		{
			for (int i = 0; i < tabControl.Tabs.Count; i++)
			{
				(tabControl.Tabs[i].Control as TradeBookControl).UpdateBlinkInterval(key, val);
			}
		}

		private void UpdateCustomSoundOrders(string key, string val)
		{
			for (int i = 0; i < tabControl.Tabs.Count; i++)
			{
				(tabControl.Tabs[i].Control as TradeBookControl).UpdateCustomSoundOrders(key, val);
			}
		}

		private void UpdateCustomSoundTradeReport(string key, string val)
		{
			for (int i = 0; i < tabControl.Tabs.Count; i++)
			{
				(tabControl.Tabs[i].Control as TradeBookControl).UpdateCustomSoundTradeReport(key, val);
			}
		}

		private void TradeBookForm_LocationChanged(object sender, EventArgs e)
		{
		}

		public event EventHandler PluginClosed;

		/// <summary>
		/// If closing has begun, this polls once a second, up to ten times, for the form to be
		/// disposed. If the form is still not disposed, or was never closed, the layout is saved
		/// here.
		/// </summary>
		void IL2DotNetLauncherPlugin3.OnApplicationShutdown()
		{
			if (IsClosedTrue())
			{
				int waitCount = 0;
				while (!base.IsDisposed && waitCount < 10)
				{
					Thread.Sleep(1000);
					waitCount++;
				}
			}
			if (!base.IsDisposed)
			{
				Console.WriteLine("OnApplicationShutdown - >>> Saving Layout");
				SaveLayout();
				Console.WriteLine("OnApplicationShutdown - <<< Saving Layout");
			}
		}

		void IL2DotNetLauncherPlugin3.SaveToolbarLayout(string layoutName)
		{
		}

		void IL2DotNetLauncherPlugin3.LoadToolbarLayout(string layoutName)
		{
		}

		/// <summary>
		/// The window id defaults to a fixed GUID string and can be overwritten by the host.
		/// </summary>
		public string UniqueID
		{
			get
			{
				return this._windowId;
			}
			set
			{
				this._windowId = value;
			}
		}

		public string DataID
		{
			get
			{
				return "TradeBook";
			}
		}

		public PluginParameters PluginParam
		{
			set
			{
			}
		}

		Point IL2DotNetLauncherPlugin.Location
		{
			get
			{
				return base.Location;
			}
		}

		public bool RestoreLocationAfterShutdown
		{
			get
			{
				return true;
			}
		}

		public bool RestoreSizeAfterShutdown
		{
			get
			{
				return true;
			}
		}

		public bool RepositionAllowed
		{
			get
			{
				return true;
			}
		}

		public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
		{
			get
			{
				return this._pluginConfigOptions;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the tab control with at most 15 tabs and with renaming, removal and a blank-tab
		/// item enabled. It also wires the tab and form events.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TradeBookForm));
			tabControl = new CALRIRIX.CommonControls.TabControl();
			SuspendLayout();
			tabControl.AllowScrollForTabContent = false;
			tabControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			tabControl.BackColor = Color.Black;
			tabControl.BackgroundLabelText = "Loading...";
			tabControl.BlankTabName = "&Blank Tab";
			tabControl.BorderColor = Color.Gray;
			tabControl.BordersToPaint = (BaseControl.EBorders.Top | BaseControl.EBorders.Left | BaseControl.EBorders.Right | BaseControl.EBorders.Bottom);
			tabControl.BorderThickness = 1u;
			tabControl.DefaultTabName = null;
			tabControl.DraggingDelay = TimeSpan.Parse("00:00:01.5000000");
			tabControl.EnableBlankTabItem = true;
			tabControl.EnableContextMenu = true;
			tabControl.EnableTabRemoval = true;
			tabControl.EnableAutoResize = false;
			tabControl.EnableTabRenaming = true;
			tabControl.ForeColor = Color.White;
			tabControl.Location = new Point(2, 2);
			tabControl.Margin = new Padding(0);
			tabControl.MaxTabs = 15;
			tabControl.Name = "tabControl";
			tabControl.SelectedTabIndex = -1;
			tabControl.Size = new Size(788, 562);
			tabControl.TabIndex = 5;
			tabControl.InstitutionalMode = true;
			tabControl.TabAdding += tabControl_TabAdding;
			tabControl.SelectionChanged += tabControl_SelectionChanged;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Black;
			base.ClientSize = new Size(792, 566);
			base.Controls.Add(tabControl);
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.Name = "TradeBookForm";
			base.StartPosition = FormStartPosition.CenterParent;
			Text = "Trade Book";
			Load += MainForm_Load;
			FormClosing += TradeBookForm_FormClosing;
			LocationChanged += TradeBookForm_LocationChanged;
			ResumeLayout(false);
		}

		/// <summary>
		/// Shared by all instances and set once the throwaway view has been destroyed.
		/// </summary>
		private static bool _jitIsDone;

		/// <summary>
		/// Stays false until MainForm_Load completes, and gates tabControl_SelectionChanged.
		/// </summary>
		private bool _isInitialized;

		private bool _closed;

		/// <summary>
		/// These are English fallbacks that PerformTranslations replaces. _defaultTabName also
		/// identifies the default tab within saved layouts.
		/// </summary>
		private string _defaultTabName = "Default Trade Book";

		private string _tabNameTemplate = "Trade Book";

		private string _newTradeBookView = "New Trade Book View";

		private CALRIRIX.CommonControls.TabControl tabControl;

		private string _windowId = "8581BA01-808D-44e2-B311-2D47F1A7E16E";

		/// <summary>
		/// Overwritten by LoadLayout from the persisted layout.
		/// </summary>
		private bool _useSoundNotification = true;

		private readonly IL2LocalConfigRepositoryPluginHandle _pluginConfigOptions = new PluginConfigOptions();

		private IContainer components;

		/// <summary>
		/// Guards _closed, which both the closing path and the shutdown path read.
		/// </summary>
		private object _closedLock = new object();
	}
}
