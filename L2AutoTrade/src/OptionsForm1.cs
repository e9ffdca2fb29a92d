/*
 * A Windows Forms dialog that edits two order-throttling settings: the minimum seconds between
 * duplicate orders and the maximum orders per minute. On construction it restores the two raw text
 * values from a binary-serialized file, or falls back to defaults. It then parses them into
 * MinTimeBetweenSameOrders and MaxOrdersPerMinute. Each text box's Validating handler classifies
 * its text and shows or clears an error icon and a pink background. OK revalidates, re-parses,
 * saves the file, closes and raises ClickOK, while Cancel closes without saving.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CALRIRIX.CommonControls;

namespace L2AutoTrade
{
	public class OptionsForm1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Upper bound for orders per minute: 200 itself is accepted, and 201 is classified
		/// GreaterThanMax.
		/// </summary>
		readonly int MAX_ORDERS_PER_MINUTE = 200;
		/// <summary>
		/// Appears only in the NotSet error text; CatagoriseMinSecsField checks no upper bound, so
		/// "60" classifies as WithinRange.
		/// </summary>
		readonly int MAX_SECS_VAL = 10;
		/// <summary>
		/// Lower bound for the duplicate-order interval, and also its default when no saved file
		/// exists.
		/// </summary>
		readonly int MIN_SECS_VAL = 5;

		/// <summary>
		/// Used as the file name, so the settings are stored in a file named after the full type
		/// name.
		/// </summary>
		readonly string PERSISTENCY_ID = typeof(OptionsForm1).FullName;

		private double m_maxOrdersPerMinute;
		private TimeSpan m_minTimeBetweenSameOrders;
		/// <summary>
		/// Starts true and is cleared only when the minimum-seconds text classifies as WithinRange,
		/// in the constructor or in its Validating handler.
		/// </summary>
		bool deactivateAutoMode = true;
		
		private PanelWithBorder m_panelWithBorder1;
		private SectionControl m_sectionControl1;
		private PanelWithBorder m_panelWithBorder2;
		private TextBox m_minSecsBetweenSameOrdersTextBox;
		private Label m_label1;
		private PanelWithBorder m_panelWithBorder3;
		private PanelWithBorder m_panelWithBorder4;
		private TextBox m_maxOrdersPerMinuteTextBox;
		private Label m_label3;
		private SectionControl m_sectionControl3;
		private GridButton m_cancelBt;
		private GridButton m_okBt;
		private ErrorProvider m_sameOrdersTimeThrottleError;
		private ErrorProvider m_ordersNumPerTimeNumError;
		private ErrorProvider m_ordersNumPerTimeTimeError;
		private System.ComponentModel.IContainer components = null;

		public OptionsForm1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Loading must run before SetOutputProperties so the exposed properties reflect the
			// saved texts rather than empty boxes.
			bool persistenceAvailable = LoadPersistencyData();

			if (!persistenceAvailable)
			{
				// set default values
				m_minSecsBetweenSameOrdersTextBox.Text = Convert.ToString(MIN_SECS_VAL);
				m_maxOrdersPerMinuteTextBox.Text = Convert.ToString(100);
			}

			// Uses double.Parse, so both texts must parse at this point; a non-numeric saved or
			// default text throws here.
			SetOutputProperties();

			// Repeats the Validating handler's rule so DeactivateAutoMode is correct even before
			// the form is shown.
			if (CatagoriseMinSecsField(m_minSecsBetweenSameOrdersTextBox.Text) == MinSecsBetweenSameOrdersCategory.WithinRange)
			{
				deactivateAutoMode = false;
			}
						
			m_sameOrdersTimeThrottleError.SetIconAlignment(m_minSecsBetweenSameOrdersTextBox, ErrorIconAlignment.MiddleRight);
			m_ordersNumPerTimeNumError.SetIconAlignment(m_maxOrdersPerMinuteTextBox, ErrorIconAlignment.MiddleRight);
		}

		private static string PersistencyDir
		{
			get
			{
				// Builds a path of the form Personal folder\My L2Dealer\Persistency, recomputed on
				// each access.
				string dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My L2Dealer");
				string persistencyDir = System.IO.Path.Combine(dir, "Persistency");
				
				return persistencyDir;
			}
		}

		public TimeSpan MinTimeBetweenSameOrders
		{
			get { return m_minTimeBetweenSameOrders; }
			private set { m_minTimeBetweenSameOrders = value; }
		}

		public double MaxOrdersPerMinute
		{
			get { return m_maxOrdersPerMinute; }
			private set { m_maxOrdersPerMinute = value; }
		}

		public bool DeactivateAutoMode
		{
			get { return deactivateAutoMode; }
			set { deactivateAutoMode = value; }
		}

		/// <summary>
		/// Raised after the dialog has already been closed, so handlers read the final property
		/// values.
		/// </summary>
		public event System.EventHandler ClickOK;

		/// <summary>
		/// Saves the raw texts, not the parsed numbers; CreateDirectory does nothing if the folder
		/// exists, and File.Create overwrites any earlier file.
		/// </summary>
		private void SavePersistencyData()
		{
			BinaryFormatter converter = new BinaryFormatter();
			PersistencyData data = new PersistencyData(m_minSecsBetweenSameOrdersTextBox.Text, m_maxOrdersPerMinuteTextBox.Text);
			string persistenceFileName = Path.Combine(PersistencyDir, PERSISTENCY_ID);
			Directory.CreateDirectory(PersistencyDir);

			using (FileStream file = File.Create(persistenceFileName))
			{
				converter.Serialize(file, data);
			}
		}

		/// <summary>
		/// Returns false only when no file exists; a deserialization failure is not caught and
		/// propagates out of the constructor.
		/// </summary>
		private bool LoadPersistencyData()
		{
			BinaryFormatter converter = new BinaryFormatter();
			// The binder limits what the file may contain to PersistencyData; any other type name
			// throws SerializationException.
			converter.Binder = new PersistencyDataBinder();
			string persistenceFileName = Path.Combine(PersistencyDir, PERSISTENCY_ID);

			if (File.Exists(persistenceFileName))
			{
				PersistencyData data;

				using (FileStream file = File.OpenRead(persistenceFileName))
				{
					data = (PersistencyData)converter.Deserialize(file);
				}

				m_minSecsBetweenSameOrdersTextBox.Text = data.SameOrdersTimeThrottle;
				m_maxOrdersPerMinuteTextBox.Text = data.OrdersNumPerTimeNum;

				return true;
			}
			else
			{
				return false;
			}
		}

		[Serializable]
		private class PersistencyData
		{
			public readonly string SameOrdersTimeThrottle;
			public readonly string OrdersNumPerTimeNum;

			public PersistencyData(string sameOrdersTimeThrottle, string ordersNumPerTimeNum)
			{
				this.SameOrdersTimeThrottle = sameOrdersTimeThrottle;
				this.OrdersNumPerTimeNum = ordersNumPerTimeNum;
			}
		}

		private class PersistencyDataBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(PersistencyData).FullName)
				{
					return typeof(PersistencyData);
				}

				// Every type name except PersistencyData's full name, including the nested types
				// of its fields, ends here.
				throw new SerializationException("Unexpected type in persistency data: " + typeName);
			}
		}

		/// <summary>
		/// Validating once the handle exists makes error icons appear as soon as the dialog opens
		/// with bad saved values.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.ValidateChildren();
		}

		private void OnSameOrdersTimeThrottleTb_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			MinSecsBetweenSameOrdersCategory category = CatagoriseMinSecsField(m_minSecsBetweenSameOrdersTextBox.Text);
			// Assumes invalid input first, so every branch except WithinRange leaves auto mode
			// deactivated.
			deactivateAutoMode = true;

			switch (category)
			{
				case MinSecsBetweenSameOrdersCategory.LessThanMin:
					SetErrorMinSecs("The same order may not be sent more than once every " + MIN_SECS_VAL + " seconds. Please enter a value greater than 5 seconds.");
					// Because AutoValidate is EnableAllowFocusChange, cancelling marks the failure
					// without trapping focus in the box.
					e.Cancel = true;
					break;
				case MinSecsBetweenSameOrdersCategory.NotSet:
					SetErrorMinSecs("Please enter a number between " + MIN_SECS_VAL + " and " + MAX_SECS_VAL + ".");
					e.Cancel = true;
					break;
				default:
					SetErrorMinSecs(null);
					deactivateAutoMode = false;
					break;
			}
		}

		/// <summary>
		/// A null or empty message clears both the icon and the pink background.
		/// </summary>
		private void SetErrorMinSecs(string errorMessage)
		{
			if (string.IsNullOrEmpty(errorMessage))
			{
				m_minSecsBetweenSameOrdersTextBox.BackColor = SystemColors.Window;
				m_sameOrdersTimeThrottleError.SetError(m_minSecsBetweenSameOrdersTextBox, "");
			}
			else
			{
				m_minSecsBetweenSameOrdersTextBox.BackColor = Color.Pink;
				m_sameOrdersTimeThrottleError.SetError(m_minSecsBetweenSameOrdersTextBox, errorMessage);
			}
		}

		private void SetErrorMaxPerMin(string errorMessage)
		{
			if (string.IsNullOrEmpty(errorMessage))
			{
				m_maxOrdersPerMinuteTextBox.BackColor = SystemColors.Window;
				m_ordersNumPerTimeNumError.SetError(m_maxOrdersPerMinuteTextBox, "");
			}
			else
			{
				m_maxOrdersPerMinuteTextBox.BackColor = Color.Pink;
				m_ordersNumPerTimeNumError.SetError(m_maxOrdersPerMinuteTextBox, errorMessage);
			}
		}

		private enum MinSecsBetweenSameOrdersCategory
		{
			NotSet,
			LessThanMin,
			WithinRange
		}

		/// <summary>
		/// "3" gives LessThanMin, "7.5" gives WithinRange, and "" or "abc" gives NotSet; parsing
		/// follows the current culture.
		/// </summary>
		private MinSecsBetweenSameOrdersCategory CatagoriseMinSecsField(string value)
		{
			MinSecsBetweenSameOrdersCategory category = MinSecsBetweenSameOrdersCategory.NotSet;

			double min;

			if (double.TryParse(value, out min))
			{
				category = MinSecsBetweenSameOrdersCategory.WithinRange;

				if (min < MIN_SECS_VAL)
				{
					category = MinSecsBetweenSameOrdersCategory.LessThanMin;
				}
			}

			return category;
		}

		private enum TimeUnit
		{
			Seconds,
			Minutes,
			Hours,
			Days
		}

		private void OnOrdersNumPerTimeNumTb_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			OrdersPerMinuteCategory category = CatagoriseOrdersPerMinField(m_maxOrdersPerMinuteTextBox.Text);
			// Rejects by default and accepts only in the WithinRange branch.
			e.Cancel = true;


			switch (category)
			{
				case OrdersPerMinuteCategory.LessThanOne:
					SetErrorMaxPerMin("Value must be greater than or equal To 1");
					break;
				case OrdersPerMinuteCategory.GreaterThanMax:
					SetErrorMaxPerMin("Value must be less than " + MAX_ORDERS_PER_MINUTE + ".");
					break;
				case OrdersPerMinuteCategory.NotSet:
					SetErrorMaxPerMin("Please enter a number between 1  and " + MAX_ORDERS_PER_MINUTE + ".");
					break;
				default:
					SetErrorMaxPerMin(null);
					e.Cancel = false;
					break;
			}
		}

		private enum OrdersPerMinuteCategory
		{
			NotSet,
			LessThanOne,
			WithinRange,
			GreaterThanMax
		}

		/// <summary>
		/// "0.5" gives LessThanOne, "200" gives WithinRange, "250" gives GreaterThanMax, and ""
		/// gives NotSet.
		/// </summary>
		private OrdersPerMinuteCategory CatagoriseOrdersPerMinField(string value)
		{
			OrdersPerMinuteCategory category = OrdersPerMinuteCategory.NotSet;

			double max;

			if (double.TryParse(value, out max))
			{
				if (max < 1)
				{
					category = OrdersPerMinuteCategory.LessThanOne;
				}
				else
				{
					if (max > MAX_ORDERS_PER_MINUTE)
					{
						category = OrdersPerMinuteCategory.GreaterThanMax;
					}
					else
					{
						category = OrdersPerMinuteCategory.WithinRange;
					}
				}
			}

			return category;
		}

		private void SetOutputProperties()
		{
			// Fractional seconds are kept: "7.5" becomes a 7.5-second TimeSpan.
			this.MinTimeBetweenSameOrders = TimeSpan.FromSeconds(double.Parse(m_minSecsBetweenSameOrdersTextBox.Text));
			this.MaxOrdersPerMinute = double.Parse(m_maxOrdersPerMinuteTextBox.Text);
		}

		private void OnOKClick(object sender, System.EventArgs e)
		{
			// Validate checks the focused control, and ValidateChildren checks every box, so both
			// fields must pass before anything is saved.
			if (this.Validate() && this.ValidateChildren())
			{
				// Properties are refreshed only on OK, so values edited and then cancelled never
				// reach callers.
				SetOutputProperties();
				SavePersistencyData();
				// DialogResult is set before Close so a modal caller sees OK.
				this.DialogResult = DialogResult.OK;
				this.Close();
				if (ClickOK != null)
					ClickOK(this, EventArgs.Empty);
			}
			else
			{
				MessageBox.Show("Correct the invalid input fields", "Invalid inputs", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void OnCancelClick(object sender, System.EventArgs e)
		{
			// Nothing is saved and the exposed properties keep their earlier values.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
 		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing is true; the base class handles
			// the rest.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm1));
			this.m_panelWithBorder1 = new CALRIRIX.CommonControls.PanelWithBorder();
			this.m_panelWithBorder2 = new CALRIRIX.CommonControls.PanelWithBorder();
			this.m_minSecsBetweenSameOrdersTextBox = new System.Windows.Forms.TextBox();
			this.m_label1 = new System.Windows.Forms.Label();
			this.m_sectionControl1 = new CALRIRIX.CommonControls.SectionControl();
			this.m_panelWithBorder3 = new CALRIRIX.CommonControls.PanelWithBorder();
			this.m_panelWithBorder4 = new CALRIRIX.CommonControls.PanelWithBorder();
			this.m_maxOrdersPerMinuteTextBox = new System.Windows.Forms.TextBox();
			this.m_label3 = new System.Windows.Forms.Label();
			this.m_sectionControl3 = new CALRIRIX.CommonControls.SectionControl();
			this.m_cancelBt = new CALRIRIX.CommonControls.GridButton();
			this.m_okBt = new CALRIRIX.CommonControls.GridButton();
			this.m_sameOrdersTimeThrottleError = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_ordersNumPerTimeNumError = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_ordersNumPerTimeTimeError = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_panelWithBorder1.SuspendLayout();
			this.m_panelWithBorder2.SuspendLayout();
			this.m_panelWithBorder3.SuspendLayout();
			this.m_panelWithBorder4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_sameOrdersTimeThrottleError)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ordersNumPerTimeNumError)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ordersNumPerTimeTimeError)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelWithBorder1
			// 
			this.m_panelWithBorder1.BackColor = System.Drawing.Color.Black;
			this.m_panelWithBorder1.BorderColor = System.Drawing.Color.Gray;
			this.m_panelWithBorder1.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Bottom;
			this.m_panelWithBorder1.BorderThickness = ((System.UInt32)(1u));
			this.m_panelWithBorder1.Controls.Add(this.m_sectionControl1);
			this.m_panelWithBorder1.GradientBackground = false;
			this.m_panelWithBorder1.Location = new System.Drawing.Point(3, 3);
			this.m_panelWithBorder1.Margin = new System.Windows.Forms.Padding(0);
			this.m_panelWithBorder1.Name = "m_panelWithBorder1";
			this.m_panelWithBorder1.Size = new System.Drawing.Size(476, 65);
			this.m_panelWithBorder1.TabIndex = 0;
			// 
			// m_panelWithBorder2
			// 
			this.m_panelWithBorder2.BackColor = System.Drawing.Color.Black;
			this.m_panelWithBorder2.BorderColor = System.Drawing.Color.Gray;
			this.m_panelWithBorder2.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Bottom;
			this.m_panelWithBorder2.BorderThickness = ((System.UInt32)(1u));
			this.m_panelWithBorder2.Controls.Add(this.m_minSecsBetweenSameOrdersTextBox);
			this.m_panelWithBorder2.Controls.Add(this.m_label1);
			this.m_panelWithBorder2.GradientBackground = false;
			this.m_panelWithBorder2.Location = new System.Drawing.Point(3, 24);
			this.m_panelWithBorder2.Margin = new System.Windows.Forms.Padding(0);
			this.m_panelWithBorder2.Name = "m_panelWithBorder2";
			this.m_panelWithBorder2.Size = new System.Drawing.Size(476, 44);
			this.m_panelWithBorder2.TabIndex = 1;
			// 
			// m_minSecsBetweenSameOrdersTextBox
			// 
			this.m_minSecsBetweenSameOrdersTextBox.Font = new System.Drawing.Font("Arial", 8.25F);
			this.m_minSecsBetweenSameOrdersTextBox.Location = new System.Drawing.Point(286, 6);
			this.m_minSecsBetweenSameOrdersTextBox.Name = "m_minSecsBetweenSameOrdersTextBox";
			this.m_minSecsBetweenSameOrdersTextBox.Size = new System.Drawing.Size(54, 20);
			this.m_minSecsBetweenSameOrdersTextBox.TabIndex = 1;
			this.m_minSecsBetweenSameOrdersTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_minSecsBetweenSameOrdersTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnSameOrdersTimeThrottleTb_Validating);
			// 
			// m_label1
			// 
			this.m_label1.AutoSize = true;
			this.m_label1.Font = new System.Drawing.Font("Arial", 8.25F);
			this.m_label1.Location = new System.Drawing.Point(4, 9);
			this.m_label1.Name = "m_label1";
			this.m_label1.Size = new System.Drawing.Size(276, 14);
			this.m_label1.TabIndex = 0;
			this.m_label1.Text = "Minimum interval between duplicate orders (in seconds)";
			// 
			// m_sectionControl1
			// 
			this.m_sectionControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_sectionControl1.BackColor = System.Drawing.Color.Black;
			this.m_sectionControl1.BorderColor = System.Drawing.Color.Gray;
			this.m_sectionControl1.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
			this.m_sectionControl1.BorderThickness = ((System.UInt32)(0u));
			this.m_sectionControl1.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((System.Byte)(34)), ((System.Byte)(34)), ((System.Byte)(34)));
			this.m_sectionControl1.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(78)), ((System.Byte)(78)));
			this.m_sectionControl1.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((System.Byte)(34)), ((System.Byte)(34)), ((System.Byte)(34)));
			this.m_sectionControl1.Enabled = false;
			this.m_sectionControl1.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
			this.m_sectionControl1.ExpansionAllowed = true;
			this.m_sectionControl1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_sectionControl1.ForeColor = System.Drawing.Color.White;
			this.m_sectionControl1.HighlightEnabled = true;
			this.m_sectionControl1.Location = new System.Drawing.Point(1, 1);
			this.m_sectionControl1.Margin = new System.Windows.Forms.Padding(0);
			this.m_sectionControl1.Name = "m_sectionControl1";
			this.m_sectionControl1.ResetButtonVisible = false;
			this.m_sectionControl1.ShowArrow = false;
			this.m_sectionControl1.Size = new System.Drawing.Size(473, 20);
			this.m_sectionControl1.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
			this.m_sectionControl1.TabIndex = 0;
			this.m_sectionControl1.Title = "Duplicate Order Check";
			this.m_sectionControl1.TitleCenter = "";
			this.m_sectionControl1.TitleCenterColor = System.Drawing.Color.White;
			this.m_sectionControl1.TitleColour = System.Drawing.Color.White;
			this.m_sectionControl1.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
			this.m_sectionControl1.TitleImage = null;
			this.m_sectionControl1.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
			// 
			// m_panelWithBorder3
			// 
			this.m_panelWithBorder3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_panelWithBorder3.BackColor = System.Drawing.Color.Black;
			this.m_panelWithBorder3.BorderColor = System.Drawing.Color.Gray;
			this.m_panelWithBorder3.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Bottom;
			this.m_panelWithBorder3.BorderThickness = ((System.UInt32)(1u));
			this.m_panelWithBorder3.Controls.Add(this.m_panelWithBorder4);
			this.m_panelWithBorder3.Controls.Add(this.m_sectionControl3);
			this.m_panelWithBorder3.GradientBackground = false;
			this.m_panelWithBorder3.Location = new System.Drawing.Point(3, 72);
			this.m_panelWithBorder3.Margin = new System.Windows.Forms.Padding(0);
			this.m_panelWithBorder3.Name = "m_panelWithBorder3";
			this.m_panelWithBorder3.Size = new System.Drawing.Size(475, 65);
			this.m_panelWithBorder3.TabIndex = 1;
			// 
			// m_panelWithBorder4
			// 
			this.m_panelWithBorder4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_panelWithBorder4.BackColor = System.Drawing.Color.Black;
			this.m_panelWithBorder4.BorderColor = System.Drawing.Color.Gray;
			this.m_panelWithBorder4.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Bottom;
			this.m_panelWithBorder4.BorderThickness = ((System.UInt32)(1u));
			this.m_panelWithBorder4.Controls.Add(this.m_maxOrdersPerMinuteTextBox);
			this.m_panelWithBorder4.Controls.Add(this.m_label3);
			this.m_panelWithBorder4.GradientBackground = false;
			this.m_panelWithBorder4.Location = new System.Drawing.Point(0, 21);
			this.m_panelWithBorder4.Margin = new System.Windows.Forms.Padding(0);
			this.m_panelWithBorder4.Name = "m_panelWithBorder4";
			this.m_panelWithBorder4.Size = new System.Drawing.Size(475, 44);
			this.m_panelWithBorder4.TabIndex = 1;
			// 
			// m_maxOrdersPerMinuteTextBox
			// 
			this.m_maxOrdersPerMinuteTextBox.Font = new System.Drawing.Font("Arial", 8.25F);
			this.m_maxOrdersPerMinuteTextBox.Location = new System.Drawing.Point(286, 6);
			this.m_maxOrdersPerMinuteTextBox.Name = "m_maxOrdersPerMinuteTextBox";
			this.m_maxOrdersPerMinuteTextBox.Size = new System.Drawing.Size(54, 20);
			this.m_maxOrdersPerMinuteTextBox.TabIndex = 4;
			this.m_maxOrdersPerMinuteTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_maxOrdersPerMinuteTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnOrdersNumPerTimeNumTb_Validating);
			// 
			// m_label3
			// 
			this.m_label3.AutoSize = true;
			this.m_label3.Location = new System.Drawing.Point(4, 9);
			this.m_label3.Name = "m_label3";
			this.m_label3.Size = new System.Drawing.Size(256, 13);
			this.m_label3.TabIndex = 3;
			this.m_label3.Text = "Total number of trades that can be sent every minute";
			// 
			// m_sectionControl3
			// 
			this.m_sectionControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_sectionControl3.BackColor = System.Drawing.Color.Black;
			this.m_sectionControl3.BorderColor = System.Drawing.Color.Gray;
			this.m_sectionControl3.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
			this.m_sectionControl3.BorderThickness = ((System.UInt32)(0u));
			this.m_sectionControl3.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((System.Byte)(34)), ((System.Byte)(34)), ((System.Byte)(34)));
			this.m_sectionControl3.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(78)), ((System.Byte)(78)));
			this.m_sectionControl3.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((System.Byte)(34)), ((System.Byte)(34)), ((System.Byte)(34)));
			this.m_sectionControl3.Enabled = false;
			this.m_sectionControl3.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
			this.m_sectionControl3.ExpansionAllowed = true;
			this.m_sectionControl3.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_sectionControl3.ForeColor = System.Drawing.Color.White;
			this.m_sectionControl3.HighlightEnabled = true;
			this.m_sectionControl3.Location = new System.Drawing.Point(1, 1);
			this.m_sectionControl3.Margin = new System.Windows.Forms.Padding(0);
			this.m_sectionControl3.Name = "m_sectionControl3";
			this.m_sectionControl3.ResetButtonVisible = false;
			this.m_sectionControl3.ShowArrow = false;
			this.m_sectionControl3.Size = new System.Drawing.Size(472, 20);
			this.m_sectionControl3.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
			this.m_sectionControl3.TabIndex = 0;
			this.m_sectionControl3.Title = "All Orders";
			this.m_sectionControl3.TitleCenter = "";
			this.m_sectionControl3.TitleCenterColor = System.Drawing.Color.White;
			this.m_sectionControl3.TitleColour = System.Drawing.Color.White;
			this.m_sectionControl3.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
			this.m_sectionControl3.TitleImage = null;
			this.m_sectionControl3.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
			// 
			// m_cancelBt
			// 
			this.m_cancelBt.AllowKeyboard = true;
			this.m_cancelBt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cancelBt.Depressed = ((System.Drawing.Image)(resources.GetObject("m_cancelBt.Depressed")));
			this.m_cancelBt.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelBt.Disabled = null;
			this.m_cancelBt.DrawDropDownArrow = false;
			this.m_cancelBt.DrawFocusRectangle = false;
			this.m_cancelBt.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cancelBt.Highlit = ((System.Drawing.Image)(resources.GetObject("m_cancelBt.Highlit")));
			this.m_cancelBt.Icon = null;
			this.m_cancelBt.LabelColor = System.Drawing.Color.White;
			this.m_cancelBt.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cancelBt.LabelText = "Cancel";
			this.m_cancelBt.Location = new System.Drawing.Point(419, 140);
			this.m_cancelBt.Name = "m_cancelBt";
			this.m_cancelBt.Normal = ((System.Drawing.Image)(resources.GetObject("m_cancelBt.Normal")));
			this.m_cancelBt.Size = new System.Drawing.Size(59, 21);
			this.m_cancelBt.TabIndex = 2;
			this.m_cancelBt.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// m_okBt
			// 
			this.m_okBt.AllowKeyboard = true;
			this.m_okBt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_okBt.Depressed = ((System.Drawing.Image)(resources.GetObject("m_okBt.Depressed")));
			this.m_okBt.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_okBt.Disabled = null;
			this.m_okBt.DrawDropDownArrow = false;
			this.m_okBt.DrawFocusRectangle = false;
			this.m_okBt.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_okBt.Highlit = ((System.Drawing.Image)(resources.GetObject("m_okBt.Highlit")));
			this.m_okBt.Icon = null;
			this.m_okBt.LabelColor = System.Drawing.Color.White;
			this.m_okBt.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_okBt.LabelText = "OK";
			this.m_okBt.Location = new System.Drawing.Point(354, 140);
			this.m_okBt.Name = "m_okBt";
			this.m_okBt.Normal = ((System.Drawing.Image)(resources.GetObject("m_okBt.Normal")));
			this.m_okBt.Size = new System.Drawing.Size(59, 21);
			this.m_okBt.TabIndex = 3;
			this.m_okBt.Click += new System.EventHandler(this.OnOKClick);
			// 
			// m_sameOrdersTimeThrottleError
			// 
			this.m_sameOrdersTimeThrottleError.ContainerControl = this;
			// 
			// m_ordersNumPerTimeNumError
			// 
			this.m_ordersNumPerTimeNumError.ContainerControl = this;
			// 
			// m_ordersNumPerTimeTimeError
			// 
			this.m_ordersNumPerTimeTimeError.ContainerControl = this;
			// 
			// OptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(482, 171);
			this.Controls.Add(this.m_panelWithBorder2);
			this.Controls.Add(this.m_okBt);
			this.Controls.Add(this.m_cancelBt);
			this.Controls.Add(this.m_panelWithBorder3);
			this.Controls.Add(this.m_panelWithBorder1);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Automatic Execution Settings";
			this.m_panelWithBorder1.ResumeLayout(false);
			this.m_panelWithBorder2.ResumeLayout(false);
			this.m_panelWithBorder2.PerformLayout();
			this.m_panelWithBorder3.ResumeLayout(false);
			this.m_panelWithBorder4.ResumeLayout(false);
			this.m_panelWithBorder4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_sameOrdersTimeThrottleError)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ordersNumPerTimeNumError)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ordersNumPerTimeTimeError)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
