/*
 * Holds tab and filter selections, splitter position, font size, window location, size and state,
 * and a compression map, and stores them per user account as XML. The static constructor fixes the
 * file path once. Save serializes an instance to that path and Load reads it back, marking the
 * result with HasLoaded. Both methods catch and log any exception rather than throwing it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.DictionaryViewer
{
    /// <summary>
    /// XmlSerializer writes each public read/write property and needs this public class with its
    /// implicit parameterless constructor. If a constructor with parameters is added, a
    /// parameterless one must be kept.
    /// </summary>
    [Serializable]
    public class StockControlSettings
    {
        private static readonly string FileName;
        private static readonly ILogger Logger;
        private string _selectedOuterTabName;
        private string _selectedTabName;
        private int _splitterPosition;
        private bool _hasLoaded;
        private int _compressionMap;
        private string _selectedFilters;

        public string SelectedTabName
        {
            get { return _selectedTabName; }
            set { _selectedTabName = value; }
        }

        public string SelectedOuterTabName
        {
            get { return _selectedOuterTabName; }
            set { _selectedOuterTabName = value; }
        }

        public string SelectedFilters
        {
            get { return _selectedFilters; }
            set { _selectedFilters = value; }
        }

        /// <summary>
        /// Stored in _fontSize, whose 8.25 initializer is the value an instance keeps when the file
        /// lacks this element or CreateDefault is used.
        /// </summary>
        public float FontSize
        {
            get { return (float)_fontSize; }
            set { _fontSize = value; }
        }

        public int SplitterPosition
        {
            get { return _splitterPosition; }
            set { _splitterPosition = value; }
        }

        /// <summary>
        /// Not written to the file. Load sets it to true after reading, so it tells a loaded
        /// instance from a default one.
        /// </summary>
        [XmlIgnore]
        public bool HasLoaded { get { return _hasLoaded; } set { _hasLoaded = value; } }


        private Point _windowLocation = Point.Empty;
        private Size _windowSize = Size.Empty;
        private FormWindowState _windowState = FormWindowState.Normal;
        private float _fontSize = 8.25f;

        /// <summary>
        /// The account name is read once, on first use of the type. The path is relative to the
        /// current working directory, for example
        /// .\Config\&lt;account&gt;\StockDictionaryLayout.xml.
        /// </summary>
        static StockControlSettings()
        {
            Logger = new Logger(typeof(StockControlSettings));
            FileName = ".\\Config\\" + RemoteConfigService.Instance.GetUserAccount() + "\\StockDictionaryLayout.xml";
        }

        public static void Save(StockControlSettings settings)
        {
            if (settings == null)
                return;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(StockControlSettings));
                // StreamWriter replaces any existing file. If the account folder does not exist,
                // the constructor throws and the failure is only logged.
                using (TextWriter writer = new StreamWriter(FileName))
                {
                    serializer.Serialize(writer, settings);
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
        }

        public static StockControlSettings Load()
        {
            StockControlSettings result = null;

            try
            {
                // A missing file yields null, not a default instance, so callers must handle null.
                if (!File.Exists(FileName))
                    return (null);

                XmlSerializer serializer = new XmlSerializer(typeof(StockControlSettings));
                using (TextReader reader = new StreamReader(FileName))
                {
                    result = (StockControlSettings)serializer.Deserialize(reader);
                    reader.Close();
                    if(result!=null) result.HasLoaded = true;
                }
                // Only a null deserialization result falls back to CreateDefault, whose HasLoaded
                // stays false.
                if (result == null)
                {
                    return CreateDefault();
                }
            }
            catch (Exception ex)
            {
                // After a failed read or parse, result is still null, so the caller gets null here
                // as well.
                Logger.Error(ex.ToString());
            }

            return (result);
        }

        public static StockControlSettings CreateDefault()
        {
            // Every field keeps its initializer: empty point and size, Normal window state, font
            // size 8.25, zero splitter position and compression map, and null strings.
            return (new StockControlSettings { });
        }

        public Point WindowLocation
        {
            get { return _windowLocation; }
            set { _windowLocation = value; }
        }

        public Size WindowSize
        {
            get { return _windowSize; }
            set { _windowSize = value; }
        }

        public FormWindowState WindowState
        {
            get { return _windowState; }
            set { _windowState = value; }
        }

        public int CompressionMap
        {
            get { return _compressionMap; }
            set { _compressionMap = value; }
        }
    }
}
