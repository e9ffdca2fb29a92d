using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.Futures.Controls
{
    /// <summary>
    /// The window's title: the symbol (in its chosen colour), current price, net change, high, low and
    /// the time of the last update. Typing (or dropping) a symbol and pressing Enter looks it up and
    /// raises FireChangeSymbol with its definition; Escape abandons the typing.
    /// </summary>
    public class FuturesTitle : UserControl
    {
        private readonly Translator _translator;
        private readonly Label _symbol = new Label { Name = "symbol", Location = new Point(4, 2), Size = new Size(200, 24), Font = new Font("Arial", 14F, FontStyle.Bold) };
        private readonly Label _price = new Label { Name = "price", Location = new Point(210, 2), Size = new Size(110, 24), Font = new Font("Arial", 14F, FontStyle.Bold), ForeColor = Color.White, TextAlign = ContentAlignment.MiddleRight };
        private readonly Label _change = new Label { Name = "change", Location = new Point(325, 6), Size = new Size(80, 18), Font = FuturesStyles.Fonts.TitleDataFont };
        private readonly Label _hiLo = new Label { Name = "hiLo", Location = new Point(4, 30), Size = new Size(250, 16), Font = FuturesStyles.Fonts.TitleDataFont, ForeColor = FuturesStyles.Colours.Label };
        private readonly Label _time = new Label { Name = "time", Location = new Point(255, 30), Size = new Size(150, 16), Font = FuturesStyles.Fonts.TitleDataFont, ForeColor = FuturesStyles.Colours.Label, TextAlign = ContentAlignment.MiddleRight };
        private readonly ColorDialog _colourDialog = new ColorDialog();
        private FuturesTitleColours _colours;
        private InstrumentDefinition_Handler _lookup;
        /// <summary>
        /// _typed is the symbol being typed, null when none. _pending is the last symbol looked up,
        /// and only its late definition is passed on. _hi and _lo show "-" until they are set.
        /// </summary>
        private string _symbolText = string.Empty, _typed, _pending, _hi = "-", _lo = "-";

        public event SingleParamDelegate<InstrumentDefinitionClass> FireChangeSymbol;

        public FuturesTitle(Translator translator)
        {
            _translator = translator;
            Controls.AddRange(new Control[] { _symbol, _price, _change, _hiLo, _time });
            // a click on the title takes the focus, so that the keys typed go to the symbol
            SetStyle(ControlStyles.Selectable, true);
            MouseDown += (s, e) => Select();
            // The labels cover most of the title and take their own clicks, so each one selects
            // the title as well.
            foreach (Control label in Controls)
                label.MouseDown += (s, e) => Select();
            AllowDrop = true;
            // Only text drops are accepted; anything else shows the no-drop cursor.
            DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
            // Dropped text is trimmed and looked up at once, bypassing the typed buffer.
            DragDrop += (s, e) => LookUp(((string)e.Data.GetData(DataFormats.Text)).Trim());
            ClearData();
        }

        public string Symbol
        {
            set
            {
                // Null is kept as an empty string, so the label and the colour holder never see
                // null.
                _symbolText = value ?? string.Empty;
                // Setting the symbol abandons any half-typed one.
                _typed = null;
                _symbol.Text = _symbolText;
                _colours = new FuturesTitleColours(_colourDialog, new List<Label> { _symbol }, _symbolText);
            }
        }

        public string CurrPrice { set { _price.Text = value; } }

        public string NetChange
        {
            set
            {
                double change;
                _change.Text = value;
                // Parsed in the current culture. Zero, positive and unparsable text ("", "-") all
                // show as Up.
                _change.ForeColor = double.TryParse(value, out change) && change < 0 ? FuturesStyles.Colours.Down : FuturesStyles.Colours.Up;
            }
        }

        public string CurrPriceHi { set { _hi = value; ShowHiLo(); } }
        public string CurrPriceLo { set { _lo = value; ShowHiLo(); } }

        public string LastUpdateTime { set { _time.Text = _translator.GetWord("Futures_LastUpdateTime") + " " + value; } }

        private void ShowHiLo()
        {
            _hiLo.Text = string.Format("{0} {1}   {2} {3}", _translator.GetWord("Futures_Details_TradeHigh"), _hi, _translator.GetWord("Futures_Details_TradeLow"), _lo);
        }

        public void ClearData()
        {
            // Clears the figures but keeps the symbol and its colour.
            _price.Text = _change.Text = _time.Text = string.Empty;
            _hi = _lo = "-";
            ShowHiLo();
        }

        /// <summary>Lets the user choose the symbol's colour, kept in the styles file.</summary>
        public void GetColours()
        {
            // Symbol must have been set first, because _colours is only created there.
            _colours.GetColours();
            _colours.SaveSettingsToSettingsFile();
        }

        /// <summary>A key typed in the window: builds the symbol shown in place of the current one.</summary>
        public void OnKeyPress(char key)
        {
            // Keys.Escape, Enter and Back cast to char are 27, 13 and 8, the control characters a
            // key press delivers for those keys.
            if (key == (char)Keys.Escape)
                _typed = null;
            else if (key == (char)Keys.Enter)
            {
                // Enter with nothing typed only restores the label.
                if (!string.IsNullOrEmpty(_typed))
                    LookUp(_typed.Trim());
                _typed = null;
            }
            else if (key == (char)Keys.Back)
                _typed = string.IsNullOrEmpty(_typed) ? null : _typed.Substring(0, _typed.Length - 1);
            else if (!char.IsControl(key))
                _typed = (_typed ?? string.Empty) + char.ToUpperInvariant(key);
            // The label shows the typing while there is any, and otherwise the current symbol.
            _symbol.Text = _typed ?? _symbolText;
        }

        /// <summary>Raises FireChangeSymbol with the symbol's definition, at once or when it arrives.</summary>
        private void LookUp(string symbol)
        {
            // The handler is created on the first lookup and reused, so its event is hooked only
            // once.
            if (_lookup == null)
            {
                _lookup = new InstrumentDefinition_Handler(InstrumentDefinitionService.Instance);
                _lookup.InstrumentUpdateEvent += update =>
                {
                    var definition = update as InstrumentDefinitionUpdate;
                    // Only the definition for the last symbol asked for is passed on; earlier
                    // answers are dropped. The event is raised on the UI thread, and not at all
                    // before the handle exists.
                    if (definition?.Instrument != null && string.Equals(definition.Symbol, _pending, StringComparison.OrdinalIgnoreCase) && IsHandleCreated)
                        BeginInvoke((MethodInvoker)(() => FireChangeSymbol?.Invoke(definition.Instrument)));
                };
            }
            // Set before AddInstrument so that an update raised during the call already matches.
            _pending = symbol;
            var instrument = _lookup.AddInstrument(symbol);
            // A definition already known is returned at once; otherwise the event waits for the
            // update.
            if (instrument != null)
                FireChangeSymbol?.Invoke(instrument);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // _lookup exists only after a first lookup.
                _lookup?.Dispose();
                _colourDialog.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
