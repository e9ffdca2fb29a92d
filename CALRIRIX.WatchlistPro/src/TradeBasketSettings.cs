/*
 * Persists the basket list, window placement, trading-control visibility, active tab and font size
 * as XML in a per-user file under Config. Load and Save catch and log every exception rather than
 * throw. A file that deserializes to null makes Load fall back to CreateDefault, which imports
 * baskets from Watchlist*.txt INI files or else builds three empty ones. Several setters reject
 * out-of-range values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;
using CALRIRIX.WatchlistPro.Properties;
using CALRIRIX.GeneralFunctionLibrary.LocalConfig;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using System.Linq;

namespace CALRIRIX.WatchlistPro
{
    [Serializable]
    public class TradeBasketSettings
    {
        private static readonly string s_Filename;
        private static readonly string s_AssemblyName;

        private readonly List<TradeBasket> m_TradeBaskets;
        private bool m_ShowTradingControls; 

        private int _mActiveTabIndex;

        /// <summary>
        /// The user account is read once, on first use of the type, so the file path stays fixed
        /// for the process; the calling assembly's name seeds AssemblyName.
        /// </summary>
        static TradeBasketSettings()
        {
            s_AssemblyName = Assembly.GetCallingAssembly().FullName;
            s_Filename = @".\Config\"+RemoteConfigService.Instance.GetUserAccount()+@"\TradeBasket.xml";
        }

        public TradeBasketSettings()
        {
            m_TradeBaskets = new List<TradeBasket>();
        }

        /// <summary>
        /// Overwrites any existing file; a missing folder or a serialization error is only logged,
        /// so callers cannot tell that saving failed.
        /// </summary>
        public static void Save(TradeBasketSettings settings)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(TradeBasketSettings));
                using (TextWriter writer = new StreamWriter(s_Filename))
                {
                    serializer.Serialize(writer, settings);
                    writer.Close();
                }
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevel.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Returns null, not defaults, when reading fails, such as when no file exists yet; only a
        /// file that deserializes to null yields CreateDefault.
        /// </summary>
        public static TradeBasketSettings Load()
        {
            TradeBasketSettings settings = null;
            try
            {
                var serializer = new XmlSerializer(typeof(TradeBasketSettings));
                using (TextReader reader = new StreamReader(s_Filename))
                {
                    settings = (TradeBasketSettings)serializer.Deserialize(reader);
                }

                if (settings == null)
                {
                    return CreateDefault();
                }

                // With index 3 saved but only 2 baskets loaded, the index resets to the first tab
                // through the setter's own range check.
                if (settings.ActiveTabIndex >= settings.TradeBaskets.Count)
                {
                    settings.ActiveTabIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex.ToString());
            }
            return settings;
        }

        /// <summary>
        /// Returns null when the watchlists folder is missing or no file yields a symbol.
        /// </summary>
        private static TradeBasketSettings ImportWatchlists()
        {
            var dir = new DirectoryInfo(LocalConfigAccess.WatchlistsDir);
            if (!dir.Exists)
                return null;
            var file = dir.GetFiles("Watchlist*.txt");
            var result = new TradeBasketSettings();
            foreach (var watchlistFile in file)
            {
                // Watchlist2.txt gives the name Watchlist2, which also names the INI section read
                // below.
                var watchlistName = watchlistFile.Name.Substring(0, watchlistFile.Name.LastIndexOf('.'));
                var symbols = new List<string>();
                try
                {
                    var symbolCount = 0;
                    var ini = new INIFileHandler(new StreamReader(watchlistFile.FullName));
                    // Reads Symbol0, Symbol1 and so on, stopping at the first empty value or at
                    // 500, so a gap in the numbering drops all later symbols.
                    while (symbolCount < 500)
                    {
                        var symbol = ini.GetValue(watchlistName, "Symbol" + symbolCount);
                        if (symbol.Length == 0)
                            break;
                        symbols.Add(symbol);
                        symbolCount += 1;
                    }
                }
                catch (Exception ex)
                {
                    // Symbols read before an error are kept, and the file still becomes a basket
                    // if any were read.
                    Logger.LogError("Error importing watchlist: "+watchlistName, ex);
                }
                if (symbols.Count <= 0) continue;
                var basket = new TradeBasket();
                basket.Name = watchlistName;
                basket.Symbols = symbols.ToArray();
                result.TradeBaskets.Add(basket);
            }
            return result.TradeBaskets.Count == 0 ? null : result;
        }

        /// <summary>
        /// Only when no watchlist imports does it create three empty baskets titled from
        /// BLANK_BASKET_TITLE followed by 1, 2 and 3.
        /// </summary>
        public static TradeBasketSettings CreateDefault()
        {
            var settings = ImportWatchlists();
            if (settings != null)
                return settings;

            settings = new TradeBasketSettings();

            for (int i = 1; i <= 3; i++)
            {
                var basket = new TradeBasket();
                basket.Name = string.Format("{0} {1}", Resources.BLANK_BASKET_TITLE, i);
                settings.TradeBaskets.Add(basket);
            }
            return settings;
        }


        /// <summary>
        /// Deserialization overwrites this per-instance default when the file holds an assembly
        /// name.
        /// </summary>
        private string m_AssemblyName = s_AssemblyName;

        public string AssemblyName
        {
            get { return m_AssemblyName; }
            set { m_AssemblyName = value; }
        }

        /// <summary>
        /// Getter only: XmlSerializer fills the list created in the constructor by adding items
        /// rather than replacing it.
        /// </summary>
        public List<TradeBasket> TradeBaskets
        {
            get { return m_TradeBaskets; }
        }

        private Point m_WindowLocation = Point.Empty;
        public Point WindowLocation 
        {
            get
            {
                return m_WindowLocation;
            }
            set
            {
                m_WindowLocation = value;
            }
        }

        private Size m_WindowSize = Size.Empty;
        public Size WindowSize 
        {
            get
            {
                return m_WindowSize;
            }
            set
            {
                // Zero or negative sizes are ignored, so Size.Empty remains until a real size
                // arrives.
                if (value.Height > 0 && value.Width > 0)
                    m_WindowSize = value;
            }
        }

        private FormWindowState m_WindowState = FormWindowState.Normal;
       public FormWindowState WindowState
        {
            get
            {
                return m_WindowState;
            }
            set
            {
                m_WindowState = value;
            }
        }

       public bool ShowTradingControls
       {
           get
           {
               return m_ShowTradingControls;
           }
           set
           {
               m_ShowTradingControls = value;
           }
       }

       public int ActiveTabIndex
       {
           get
           {
               return _mActiveTabIndex;
           }
           set
           {
               // Out-of-range values, including any value while the list is empty, are logged and
               // dropped, keeping the previous index.
               if (value >= 0 && value < m_TradeBaskets.Count)
                   _mActiveTabIndex = value;
               else
                   Logger.Log(LogLevel.Error, @"Wrong value in TradeBasketSettings.ActiveTabIndex");
           }
       }

        private float m_FontSize = 8.25f;   // default font size.
        public float FontSize
        {
            get
            {
                return m_FontSize;
            }
            set
            {
                m_FontSize = value;
            }
        }
    }
}
