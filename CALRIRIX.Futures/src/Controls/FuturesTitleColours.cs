/*
 * Applies a foreground colour to a set of labels and keeps it per symbol in an XML settings file
 * under the current directory's "Config Files" folder. The constructor reads the saved colour for
 * the symbol, falling back to the default title colour when the file is absent or reading throws.
 * GetColours lets the user pick a colour from the dialog, and SaveSettingsToSettingsFile writes
 * the first label's colour back. It updates the symbol's entry, appends one, or creates the file.
 * The file holds a colours root of symbol elements with NAME and VALUE, VALUE being the ARGB
 * integer as text.
 */
using CALRIRIX.GeneralFunctionLibrary.Logger;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace CALRIRIX.Futures.Controls
{
    class FuturesTitleColours
    {
        private readonly string SETTINGS_FILE_NAME = "FuturesStyles";
        private List<Label> m_labels;
        /// <summary>
        /// Replaced by the dialog passed to the constructor.
        /// </summary>
        private ColorDialog m_dialog = new ColorDialog();
        private string m_symbol;

        public FuturesTitleColours(ColorDialog theDialog, List<Label> theLabels, string theSymbol)
        {
            try
            {
                this.m_dialog = theDialog;
                this.m_labels = theLabels;
                this.m_symbol = theSymbol;

                // False only when the settings file is missing; an existing file with no entry for
                // the symbol leaves the labels' current colours.
                if (!ReadSettingsFromSettingsFile())
                    SetColours(FuturesStyles.Colours.DefaultTitle);
            }
            catch (Exception e)
            {
                // Reached on malformed XML, an entry without NAME or VALUE, or a VALUE that is not
                // an integer.
                Logger.Log(LogLevel.Error, "Error reading component config options - using defaults", e);

                SetColours(FuturesStyles.Colours.DefaultTitle);
            }
        }

        private void SetColours(Color col)
        {
            foreach (Label lab in this.m_labels)
                lab.ForeColor = col;
        }

        /// <summary>
        /// Only recolours the labels on OK; nothing is stored until SaveSettingsToSettingsFile is
        /// called.
        /// </summary>
        public void GetColours()
        {
            if (this.m_dialog.ShowDialog() == DialogResult.OK)
            {
                SetColours(this.m_dialog.Color);
            }
        }

        private bool ReadSettingsFromSettingsFile()
        {
            bool rslt = false;
            // The path is built from the process's current directory, so it follows any change of
            // working directory.
            String filepath = Directory.GetCurrentDirectory() + "\\Config Files\\";
            filepath += this.SETTINGS_FILE_NAME;

            if (File.Exists(filepath))
            {
                XmlDocument doc = new();
                doc.Load(filepath);

                var baseNode = doc.SelectSingleNode("/colours");
                if (baseNode != null)
                {
                    // Stops at the first entry whose NAME matches; later entries for the same
                    // symbol are ignored.
                    for (XmlNode node = baseNode.FirstChild; node != null; node = node.NextSibling)
                    {
                        string s = node.SelectSingleNode("NAME").InnerText;

                        if (s == this.m_symbol)
                        {
                            string text = node.SelectSingleNode("VALUE").InnerText;
                            // VALUE is a signed ARGB integer, so -16776961 (0xFF0000FF) loads as
                            // opaque blue.
                            SetColours(Color.FromArgb(Convert.ToInt32(text)));
                            break;
                        }
                    }
                }
                // Set whenever the file exists, whether or not a colours root or a matching entry
                // was found.
                rslt = true;

            }
            return rslt;
        }

        public void SaveSettingsToSettingsFile()
        {
            try
            {
                String filepath = Directory.GetCurrentDirectory() + "\\Config Files\\";

                //make sure the Config Files directory exists
                string[] directorylist = Directory.GetDirectories(Directory.GetCurrentDirectory());
                bool foundit = false;
                foreach (string s in directorylist)
                {
                    if (s.Contains("\\Config Files\\"))
                        foundit = true;
                }

                // CreateDirectory also succeeds on an existing folder, leaving it and its files in
                // place.
                if (foundit == false)
                    Directory.CreateDirectory(filepath);

                filepath += this.SETTINGS_FILE_NAME;

                XmlDocument doc = new();

                //check to see if the file already exists
                if (File.Exists(filepath))
                {
                    doc.Load(filepath);
                    var baseNode = doc.SelectSingleNode("/colours");

                    if (baseNode != null)
                    {
                        XmlNode node = baseNode.FirstChild;

                        while (node != null)
                        {
                            try
                            {
                                string s = node.SelectSingleNode("NAME").InnerText;
                                if (s == this.m_symbol)
                                {
                                    // Stores the first label's colour, so the list must hold at
                                    // least one label; with none the exception is logged by the
                                    // outer catch. After SetColours all labels share that colour.
                                    node.SelectSingleNode("VALUE").InnerText = this.m_labels[0].ForeColor.ToArgb().ToString();

                                    // With a null encoding this writer uses UTF-8 and creates or
                                    // overwrites the file; the method then returns, leaving other
                                    // entries as loaded.
                                    using (XmlTextWriter XTW = new(filepath, null))
                                    {
                                        XTW.Formatting = Formatting.Indented;
                                        doc.WriteTo(XTW);
                                        XTW.Flush();
                                    }

                                    return;
                                }

                                node = node.NextSibling;
                            }
                            catch
                            {
                                // An entry lacking NAME throws here; the scan stops and a new
                                // entry is appended for the symbol instead.
                                break;
                            }
                        }

                        // The new symbol element is added empty; the loop below fills the first
                        // childless symbol element, which is this one unless an earlier empty
                        // entry exists.
                        XmlNode user = doc.CreateNode(XmlNodeType.Element, "symbol", "");
                        doc.SelectSingleNode("colours").AppendChild(user);

                        XmlNode username = doc.CreateNode(XmlNodeType.Element, "NAME", "");
                        username.InnerText = this.m_symbol;
                        XmlNode password = doc.CreateNode(XmlNodeType.Element, "VALUE", "");
                        password.InnerText = this.m_labels[0].ForeColor.ToArgb().ToString();

                        var selectNodes = doc.SelectSingleNode("colours").SelectNodes("symbol");
                        foreach (XmlNode nod in selectNodes)
                        {
                            if (!nod.HasChildNodes)
                            {
                                nod.AppendChild(username);
                                nod.AppendChild(password);
                                break;
                            }
                        }

                        // FileMode.Create truncates the existing file, so no old bytes remain after
                        // the new document.
                        using (XmlTextWriter XTW = new(new FileStream(filepath, FileMode.Create), null))
                        {
                            XTW.Formatting = Formatting.Indented;
                            doc.WriteTo(XTW);
                            XTW.Flush();
                        }

                        return;
                    }
                }

                //then the colours element
                XmlNode service = doc.CreateNode(XmlNodeType.Element, "colours", "");
                doc.AppendChild(service);

                //now the symbol element
                XmlNode userName = doc.CreateNode(XmlNodeType.Element, "symbol", "");

                XmlNode name = doc.CreateNode(XmlNodeType.Element, "NAME", "");
                name.InnerText = this.m_symbol;
                userName.AppendChild(name);
                XmlNode pw = doc.CreateNode(XmlNodeType.Element, "VALUE", "");
                pw.InnerText = this.m_labels[0].ForeColor.ToArgb().ToString();
                userName.AppendChild(pw);
                service.AppendChild(userName);

                //finally write out the contents to an actual XML file
                using (XmlTextWriter XTW = new(new FileStream(filepath, FileMode.OpenOrCreate), null))
                {
                    XTW.Formatting = Formatting.Indented;
                    doc.WriteTo(XTW);
                    XTW.Flush();
                }
            }
            catch (Exception e)
            {
                // Any I/O or XML failure is logged here; the labels keep their colour but it is
                // not stored.
                Logger.Log(LogLevel.Error, "Error during saving settings to config file", e);
            }
        }
    }
}
