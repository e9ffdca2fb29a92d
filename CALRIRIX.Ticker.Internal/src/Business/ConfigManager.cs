/*
 * Keeps ticker screen settings in a gzip-compressed XML file inside the local directory supplied
 * by RemoteConfigService. The constructor reads every /root/tickers/ticker element into a
 * dictionary of Screen objects keyed by guid, and callers query that dictionary through
 * ScreenRegistered and the indexer. Saving uses a second dictionary, filled only by
 * RegisterScreenForSaveToConfig. ScreenOpened and ScreenClosed keep a count of open screens, and
 * when a close brings the count to zero, the registered screens replace the whole file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.IO.Compression;
using System.IO;
using System.Drawing;

using CALRIRIX.Ticker.Internal.Controls;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.Ticker.Internal.Business
{
    public class ConfigManager
    {
        const string CONFIG_FILE_NAME = "ticker.data";
        /// <summary>
        /// Reading and writing both branch on this flag, so with it set to true every file is
        /// written as gzip and must also be read as gzip.
        /// </summary>
        const bool COMPRESS = true;

        #region classes
        /// <summary>
        /// Holds the settings of one ticker window: guid, name, size, top-most flag, scroll speed
        /// and direction, and its stocks. It round-trips through a "ticker" element via FromXml and
        /// ToXml.
        /// </summary>
        public class Screen
        {
            private bool _topMost;
            private Size _screenSize = Size.Empty;
            private string _guid = string.Empty;
            private AnimationController.ESpeed _speed = AnimationController.ESpeed.NORMAL;
            private AnimationController.EDirection _direction = AnimationController.EDirection.RIGHT_TO_LEFT;
            private string _name = string.Empty;

            /// <summary>
            /// The constructor and the Stocks setter store the caller's list reference itself, so
            /// changes the caller makes later are seen here.
            /// </summary>
            private List<Stock> _stocks = new List<Stock>();

            public Screen(XmlNode node)
            {
                FromXml(node);
            }

            public Screen(string guid, string name, Size size, bool topMost, AnimationController.ESpeed speed,
                AnimationController.EDirection direction,  List<Stock> stocks)
            {
                _guid = guid;
                _name = name;
                _screenSize = size;
                _topMost = topMost;
                _speed = speed;
                _direction = direction;
                _stocks = stocks;
            }

          
            public Size ScreenSize
            {
                get { return _screenSize; }
            }

            public string Guid
            {
                get { return _guid; }
            }

            public AnimationController.ESpeed Speed
            {
                get { return _speed; }
            }

            public AnimationController.EDirection Direction
            {
                get { return _direction; }
            }

            public string Name
            {
                get { return _name; }
            }

            public bool TopMost
            {
                get { return _topMost; }
            }

            private void FromXml(XmlNode node)
            {
                if (node.Attributes != null)
                {
                    // Every attribute is required. A missing one yields null and the dereference
                    // throws, and a malformed number, bool or enum name makes the Parse call
                    // throw. LoadConfig catches the exception and loads no further screens.
                    _guid = node.Attributes["guid"]!.Value;
                    _name = node.Attributes["name"]!.Value;
                    // Setting Width and Height in place works because _screenSize is a field;
                    // doing the same through a Size property would not compile, since Size is a
                    // struct.
                    _screenSize.Width = int.Parse(node.Attributes["width"]!.Value);
                    _screenSize.Height = int.Parse(node.Attributes["height"]!.Value);
                    _topMost = bool.Parse(node.Attributes["top_most"]!.Value);
                    _speed = (AnimationController.ESpeed)Enum.Parse(typeof(AnimationController.ESpeed), node.Attributes["speed"]!.Value);
                    _direction = (AnimationController.EDirection)Enum.Parse(typeof(AnimationController.EDirection), node.Attributes["direction"]!.Value);
                }

                // Stocks are read from stocks/stock under this node, the same layout ToXml writes.
                XmlNodeList? stocksNodeList = node.SelectNodes("stocks/stock");
                _stocks = Stock.GetStocksFromXml(stocksNodeList);
            }

            public XmlNode ToXml(XmlDocument doc)
            {
                // The element is named "ticker" so that LoadConfig's /root/tickers/ticker query
                // finds it again.
                XmlNode thisNode = doc.CreateElement("ticker");

                XmlAttribute guid = doc.CreateAttribute("guid");
                guid.Value = _guid;

                if (thisNode.Attributes != null)
                {
                    thisNode.Attributes.Append(guid);

                    XmlAttribute name = doc.CreateAttribute("name");
                    name.Value = _name;
                    thisNode.Attributes.Append(name);

                    XmlAttribute width = doc.CreateAttribute("width");
                    // Invariant formatting writes plain digits, so a width of 1280 is stored as
                    // "1280", which FromXml reads back with int.Parse.
                    width.Value = _screenSize.Width.ToString(CultureInfo.InvariantCulture);
                    thisNode.Attributes.Append(width);

                    XmlAttribute height = doc.CreateAttribute("height");
                    height.Value = _screenSize.Height.ToString(CultureInfo.InvariantCulture);
                    thisNode.Attributes.Append(height);

                    XmlAttribute top_most = doc.CreateAttribute("top_most");
                    // Writes "True" or "False", both of which bool.Parse accepts on reading.
                    top_most.Value = _topMost.ToString(CultureInfo.InvariantCulture);
                    thisNode.Attributes.Append(top_most);

                    XmlAttribute speed = doc.CreateAttribute("speed");
                    // Enum names are stored, not numbers, and FromXml turns them back with
                    // Enum.Parse, so renaming an enum member makes existing files fail to load.
                    speed.Value = _speed.ToString();
                    thisNode.Attributes.Append(speed);

                    XmlAttribute direction = doc.CreateAttribute("direction");
                    direction.Value = _direction.ToString();
                    thisNode.Attributes.Append(direction);
                }

                // The stocks element is written even when the list is empty, in which case FromXml
                // gets an empty node list.
                XmlNode stocksNode = doc.CreateElement("stocks");

                foreach (Stock stock in _stocks)
                {
                    XmlNode stockNode = stock.ToXml(doc);
                    stocksNode.AppendChild(stockNode);
                }
                thisNode.AppendChild(stocksNode);

                return thisNode;
            }

            public List<Stock> Stocks
            {
                get { return _stocks; }
                set { _stocks = value; }
            }
        }

        public ConfigManager()
        {
            // The file is read only here, once per instance, so later changes to the file are not
            // picked up.
            LoadConfig();
        }

        private void LoadConfig()
        {
            try
            {
                // If the file does not exist, FileMode.Open throws and the catch leaves _screens
                // empty.
                XmlDocument doc = GetXmlFromConfigFile();

                XmlNodeList? screenNodeList = doc.SelectNodes("/root/tickers/ticker");

                if (screenNodeList != null)
                {
                    foreach (XmlNode screenNode in screenNodeList)
                    {
                        Screen screenToLoad = new(screenNode);
                        // Add throws on a duplicate guid, which ends the loop through the catch;
                        // screens added before it stay loaded.
                        _screens.Add(screenToLoad.Guid, screenToLoad);
                    }
                }

            }
            catch
            {
                // dont want exceptions in file read errors etc to propagate and stop control contruction
            }
        }

        /// <summary>
        /// Taken by ScreenRegistered around its lookup in _screens.
        /// </summary>
        private readonly object _lockDictionary = new object();
        private readonly Dictionary<string, Screen> _screens = new Dictionary<string, Screen>();

        /// <summary>
        /// Set after the first save attempt, whether or not it succeeded, so the file is written at
        /// most once per instance.
        /// </summary>
        private bool _configSaved = false;

        private readonly object _lockDictionaryToSave = new object();
        /// <summary>
        /// Only these screens are written. A screen loaded from the file but never registered again
        /// is left out of the rewritten file.
        /// </summary>
        private readonly Dictionary<string, Screen> _screensToSave = new Dictionary<string, Screen>();

        private readonly object _lockScreenCounter = new object();
        private int _screenCounter = 0;

        private void SaveConfig()
        {
            // Later calls return at once, even when the count falls to zero again after screens
            // reopen.
            if (_configSaved) return;

            try
            {
                XmlDocument doc = new XmlDocument();
                XmlNode rootNode = doc.CreateElement("root");
                doc.AppendChild(rootNode);
                XmlNode tickersNode = doc.CreateElement("tickers");
                rootNode.AppendChild(tickersNode);

                foreach (KeyValuePair<string, Screen> pair in _screensToSave)
                {
                    Screen sceenToSave = pair.Value;
                    XmlNode sceenNode = sceenToSave.ToXml(doc);
                    tickersNode.AppendChild(sceenNode);
                }
                // Any failure while building or writing the document is swallowed by the catch
                // below.
                SaveConfigFile(doc);
            }
            catch
            {
                // dont want exceptions in file read errors etc to propagate and stop control contruction
            }
            _configSaved = true;
        }

        public bool ScreenRegistered(string guid)
        {
            lock (_lockDictionary)
            {
                return _screens.ContainsKey(guid);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown guid, so call ScreenRegistered first.
        /// </summary>
        public Screen this[string guid]
        {
            get
            {
                return _screens[guid];
            }
        }

        public void RegisterScreenForSaveToConfig(string guid, string name, Size size, bool topMost,
            AnimationController.ESpeed speed, AnimationController.EDirection direction, List<Stock> stocks)
        {
            lock (_lockDictionaryToSave)
            {
                Screen toSave = new(guid, name, size, topMost, speed, direction, stocks);
                // The indexer replaces any earlier entry with the same guid, so the last
                // registration wins.
                _screensToSave[toSave.Guid] = toSave;
            }
        }

        public void ScreenOpened(string guid)
        {
            lock (_lockScreenCounter)
            {
                _screenCounter++;
            }
        }

        public void ScreenClosed(string guid)
        {
            lock (_lockScreenCounter)
            {
                // The check keeps the count from going negative when closes outnumber opens; a
                // close at zero still reaches the save below.
                if (_screenCounter > 0) _screenCounter--;

                // Example: with two screens open the count is 2. The first close leaves 1 and
                // saves nothing; the second leaves 0 and writes the file.
                if (_screenCounter == 0)
                    SaveConfig();
            }
        }

        private XmlDocument GetXmlFromConfigFile()
        {
            string tempPath = GetPath();
            XmlDocument doc = new XmlDocument();

            // Disposing the wrapping GZipStream also disposes this FileStream, so the single using
            // below closes both.
            Stream? st = new FileStream(tempPath, FileMode.Open);
            if (COMPRESS)
            {
                st = new GZipStream(st, CompressionMode.Decompress);
            }
            using (st)
            {
                doc.Load(st);
            }

            return doc;
        }

        private void SaveConfigFile(XmlDocument doc)
        {
            string tempPath = GetPath();
            // FileMode.Create truncates any existing file, so the file holds only what this
            // document writes.
            Stream? st = new FileStream(tempPath, FileMode.Create);
            if (COMPRESS)
            {
                st = new GZipStream(st, CompressionMode.Compress);
            }
            // A null encoding makes XmlTextWriter write UTF-8, and disposing the writer closes the
            // gzip stream and the file.
            using (XmlTextWriter wr = new XmlTextWriter(st, null))
            {
                wr.Formatting = Formatting.Indented;
                doc.WriteTo(wr);
                wr.Flush();
            }
            // Runs only after the writer has been closed and the file is complete.
            RemoteConfigService.Instance.SetTickerConfig();
        }
        private static string GetPath()
        {
            // The relative path depends on the working directory: the user account's folder.
            string path = Path.Combine(RemoteConfigService.Instance.LocalDirectory, CONFIG_FILE_NAME);
            return path;
        }

        
    }
    #endregion
}
