using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.EditPosition
{
	/// <summary>
	/// The window of the edit tickets: it holds HostControl. The launcher opens it for the commands
	/// "amendorder" (a position, or an AccountAndPosObj with the account and its positions), "closeorder" and
	/// "deleteorder" (a list of positions), handing it the command as its parameters.
	/// </summary>
	public class EditPositionForm : SnapableForm, IL2DotNetLauncherPlugin2
	{
		private readonly HostControl _hostControl;

		public EditPositionForm()
		{
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = System.Drawing.Color.Black;
			StartPosition = FormStartPosition.CenterScreen;
			_hostControl = new HostControl();
			Controls.Add(_hostControl);
			AcceptButton = (IButtonControl)_hostControl.Controls.Find("_btnProceed", true)[0];
		}

		/// <summary>Raised with the account of the positions, when the command brings it.</summary>
		public event SingleParamDelegate<IAccountDetails> OnSetAccount;

		/// <summary>Prices and sizes are read and written with British number rules (on any thread).</summary>
		public static void SetLocaleToGB()
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-GB");
		}

		/// <summary>Shows the ticket of the command for the object it came with.</summary>
		public void Open(string command, object obj)
		{
			_hostControl.ScreenMode = command == "closeorder" ? HostControl.EScreenMode.CLOSE_POSITION
				: command == "deleteorder" ? HostControl.EScreenMode.DELETE_POSITION : HostControl.EScreenMode.EDIT_STOP_LEVELS;
			var accountAndPositions = obj as AccountAndPosObj;
			var single = obj as PositionDefinition;
			List<PositionDefinition> positions = accountAndPositions != null ? accountAndPositions.Positions
				: single != null ? new List<PositionDefinition> { single } : obj as List<PositionDefinition>;
			if (positions == null || positions.Count == 0) return;
			if (accountAndPositions != null) _hostControl.IGUSPositions = accountAndPositions.DealIds;
			if (_hostControl.ScreenMode == HostControl.EScreenMode.CLOSE_POSITION)
				_hostControl.PositionsToClose = positions;
			else if (positions.Count == 1)
				_hostControl.Position = positions[0];
			else
				_hostControl.PositionList = positions.OfType<OpenPositionDefinition>().ToList();
			if (accountAndPositions != null && accountAndPositions.AccountDetails != null && OnSetAccount != null)
				OnSetAccount(accountAndPositions.AccountDetails);
		}

		#region IL2DotNetLauncherPlugin2

		/// <summary>The ticket closes its own window.</summary>
		event EventHandler IL2DotNetLauncherPlugin.PluginClosed { add { } remove { } }

		public string UniqueID { get; set; }

		public PluginParameters PluginParam { set { } }

		public string DataID
		{
			get { return UniqueID; }
		}

		public bool RestoreLocationAfterShutdown
		{
			get { return false; }
		}

		public bool RestoreSizeAfterShutdown
		{
			get { return false; }
		}

		public bool RepositionAllowed
		{
			get { return false; }
		}

		/// <summary>A ticket is not opened again at the next start.</summary>
		public string PersistantObjectData
		{
			get { return null; }
		}

		public PluginParameters CreatePluginParams(object obj, string additionalParameters)
		{
			Open(additionalParameters, obj);
			return new PluginParameters(additionalParameters);
		}

		public void UpdateParams(object obj)
		{
		}

		#endregion
	}
}
