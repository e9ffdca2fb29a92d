/*
 * Holds the main window's layout: toolbar positions and visibility, three history lists, window
 * flags and the icon set. It is stored as a gzip-compressed SOAP file. Saving goes through
 * GetObjectData, which writes each value under its own named key. Loading goes through the
 * serialization constructor, which first runs the default constructor, so any value it fails to
 * read keeps its default. The static constructor builds a per-user file path that Save and Load
 * share, and Save tells the remote config service after each successful write.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.MainUI
{
    [Serializable]
    public class Layout : ISerializable
    {
        private List<Toolbar> m_Toolbars;
        private HistoryList m_L2HistoryList;
        private HistoryList m_NewsHistoryList;
        private HistoryList m_ChartsHistoryList;
        private bool m_AutoHide;
        private bool m_AlwaysOnTop;
        private bool m_ShowToolText;
        private L2ToolStripButton.IconSets m_IconSet;

        #region Properties

        public List<Toolbar> Toolbars
        {
            get { return m_Toolbars; }
            // Null is ignored, so this property never replaces the list with null.
            set { if (value != null) m_Toolbars = value; }
        }

        public HistoryList L2HistoryList
        {
            get { return m_L2HistoryList; }
            set { if (value != null) m_L2HistoryList = value; }
        }

        public HistoryList NewsHistoryList
        {
            get { return m_NewsHistoryList; }
            set { if (value != null) m_NewsHistoryList = value; }
        }

        public HistoryList ChartsHistoryList
        {
            get { return m_ChartsHistoryList; }
            set { if (value != null) m_ChartsHistoryList = value; }
        }

        public bool AutoHide
        {
            get { return m_AutoHide; }
            set { m_AutoHide = value; }
        }

        public bool AlwaysOnTop
        {
            get { return m_AlwaysOnTop; }
            set { m_AlwaysOnTop = value; }
        }

        public bool ShowToolText
        {
            get { return m_ShowToolText; }
            set { m_ShowToolText = value; }
        }

        internal L2ToolStripButton.IconSets IconSet
        {
            get { return m_IconSet; }
            set { m_IconSet = value; }
        }

        #endregion

        #region Constructors

        public Layout()
        {
            // The same size of 15 is used again when LoadHistoryList falls back to an empty list.
            m_L2HistoryList = new HistoryList(15);
            m_NewsHistoryList = new HistoryList(15);
            m_ChartsHistoryList = new HistoryList(15);
            m_Toolbars = new List<Toolbar>();

            m_AutoHide = false;
            m_AlwaysOnTop = false;
            m_ShowToolText = false;
            m_IconSet = L2ToolStripButton.IconSets.Large;
        }

        /// <summary>
        /// Restores a layout from serialized data
        /// </summary>
        public Layout(SerializationInfo info, StreamingContext context)
            : this()
        {
            // The values are read in order inside one try. A failing read skips every value after
            // it, so for example a missing toolbar key leaves all three history lists at their
            // defaults.
            try
            {
                // Kept by name: Mono's SoapFormatter reads every enum value back as its default.
                m_IconSet = (L2ToolStripButton.IconSets)Enum.Parse(typeof(L2ToolStripButton.IconSets), info.GetString("m_IconSet"));
                m_AutoHide = info.GetBoolean("m_AutoHide");
                m_AlwaysOnTop = info.GetBoolean("m_AlwaysOnTop");
                m_ShowToolText = info.GetBoolean("m_ShowToolText");

                // GetObjectData stores the toolbars as an array, so they are read back as
                // Toolbar[] and copied into a new list.
                this.m_Toolbars = new List<Toolbar>((Toolbar[])info.GetValue("m_Toolbars", typeof(Toolbar[])));

                // Each history list is loaded inside its own try, so a damaged list resets only
                // itself and not the rest of the layout.
                LoadHistoryList(info, "L2History", ref m_L2HistoryList);
                LoadHistoryList(info, "NewsHistory", ref m_NewsHistoryList);
                LoadHistoryList(info, "ChartsHistory", ref m_ChartsHistoryList);
            }
            catch (Exception e)
            {
                CALRIRIX.GeneralFunctionLibrary.Logger.Logger.Log(LogLevel.MAJOR, "Error loading main window layout", e);
            }
        }

        /// <summary>
        /// The list is passed by ref so the catch can swap in a fresh list, dropping any entries
        /// and MaxSize already read for this prefix.
        /// </summary>
        private void LoadHistoryList(SerializationInfo info, string prefix, ref HistoryList historyList)
        {
            try
            {
                historyList.MaxSize = info.GetInt32(prefix + "Max");
                // Each entry is an object[] of {key, item}. When element 1 is not a HistoryItem,
                // an item is rebuilt from the ToString of both elements.
                object[][] pinned = (object[][])info.GetValue(prefix + "Pinned", typeof(object[][]));
                object[][] unpinned = (object[][])info.GetValue(prefix + "Unpinned", typeof(object[][]));

                foreach (object[] pinEntry in pinned)
                {
                    HistoryItem entry;

                    if (pinEntry[1] is HistoryItem) { entry = pinEntry[1] as HistoryItem; } else { entry = new HistoryItem(pinEntry[0].ToString(), pinEntry[1].ToString()); }
                    historyList.Add(entry);
                    // Pinned entries are added and pinned before any unpinned entry is added.
                    historyList.Pin(entry);
                }

                // SaveHistoryList writes this array in reverse, so entries are added here in the
                // opposite of their enumeration order at save time.
                foreach (object[] unpinEntry in unpinned)
                {
                    HistoryItem entry;

                    if (unpinEntry[1] is HistoryItem) { entry = unpinEntry[1] as HistoryItem; } else { entry = new HistoryItem(unpinEntry[0].ToString(), unpinEntry[1].ToString()); }

                    historyList.Add(entry);
                }
            }
            catch (Exception e)
            {
                CALRIRIX.GeneralFunctionLibrary.Logger.Logger.Log(LogLevel.MAJOR, "Error loading history list with prefix '" + prefix + "'", e);
                // The fallback size matches the default constructor.
                historyList = new HistoryList(15);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Written as the enum name to match the Enum.Parse in the serialization constructor.
            info.AddValue("m_IconSet", m_IconSet.ToString());
            info.AddValue("m_AutoHide", m_AutoHide);
            info.AddValue("m_AlwaysOnTop", m_AlwaysOnTop);
            info.AddValue("m_ShowToolText", m_ShowToolText);

            info.AddValue("m_Toolbars", m_Toolbars.ToArray());

            SaveHistoryList(info, "L2History", m_L2HistoryList);
            SaveHistoryList(info, "NewsHistory", m_NewsHistoryList);
            SaveHistoryList(info, "ChartsHistory", m_ChartsHistoryList);
        }

        private void SaveHistoryList(SerializationInfo info, string prefix, HistoryList historyList)
        {
            info.AddValue(prefix + "Max", historyList.MaxSize);

            // The arrays are sized from the counts. If enumeration yields more pinned or unpinned
            // items than these counts, an index runs past the end and throws.
            object[][] pinned = new object[historyList.PinnedCount][];
            object[][] unpinned = new object[historyList.UnpinnedCount][];

            int pinIdx = 0, unpinedpIdx = 0;

            foreach (HistoryItem currentItem in historyList)
            {
                // The key is saved beside the item so that the loader can rebuild an entry when
                // element 1 does not come back as a HistoryItem.
                object[] toSave = new object[] { currentItem.Key, currentItem };

                // Pinned items fill from the front in enumeration order. Unpinned items fill from
                // the back: with unpinned items A, B, C enumerated in that order, A lands at index
                // 2, B at 1 and C at 0.
                if (historyList.IsPinned(currentItem))
                    pinned[pinIdx++] = toSave;
                else
                    unpinned[unpinned.Length - unpinedpIdx++ - 1] = toSave;
            }

            info.AddValue(prefix + "Pinned", pinned);
            info.AddValue(prefix + "Unpinned", unpinned);
        }

        #endregion

        #region Static Members

        private static string _filePath;
        static Layout()
        {
            // The path is relative to the process's current directory and has one folder per user
            // account. Setting FilePath later redirects both Save and Load.
            Layout.FilePath = @".\Config\" + CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem.RemoteConfigService.Instance.GetUserAccount() + @"\" + "MainUILayout.cfg";
        }

        public static string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        /// <summary>
        /// Serializes the layout with Soap format and compresses it by using GZipStream. The resulting file
        /// is saved at FilePath
        /// </summary>
        public static void Save(Layout layout)
        {
            try
            {
                string filePath = FilePath;
                // FileMode.Create replaces any existing file. Disposing the GZipStream also closes
                // the FileStream it wraps.
                using (GZipStream outStream = new GZipStream(new FileStream(filePath, FileMode.Create), CompressionMode.Compress))
                {
                    SoapFormatter formatter = new SoapFormatter();
                    formatter.Serialize(outStream, layout);
                    outStream.Flush();
                }
                // Only reached after the file was written without an exception.
                CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem.RemoteConfigService.Instance.SetMainUIConfig();
            }
            catch (Exception e)
            {
                CALRIRIX.GeneralFunctionLibrary.Logger.Logger.Log(LogLevel.MAJOR, "Error serializing layout", e);
            }
        }

        /// <summary>
        /// Deserializes the layout from FilePath, using GZipStream to decompress it, and SoapFormatter to interpret it.
        /// Returns null if the file does not exist or cannot be read
        /// </summary>
        public static Layout Load()
        {
            try
            {
                string filePath = FilePath;
                // A missing file gives null rather than a default Layout, so callers must handle
                // null.
                if (File.Exists(filePath))
                {
                    SoapFormatter formatter = new SoapFormatter();
                    using (GZipStream inStream = new GZipStream(new FileStream(filePath, FileMode.Open), CompressionMode.Decompress))
                    {
                        // The `as` cast returns null if the file's root object is not a Layout.
                        Layout layout = formatter.Deserialize(inStream) as Layout;
                        return layout;
                    }
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                CALRIRIX.GeneralFunctionLibrary.Logger.Logger.Log(LogLevel.MAJOR, "Error deserializing layout", e);
                return null;
            }
        }
        #endregion

        #region Structs/Enums
        /// <summary>
        /// Toolbar is a value type. Reading an element from Toolbars gives a copy, so a changed
        /// toolbar has to be written back into the list.
        /// </summary>
        [Serializable]
        public struct Toolbar
        {
            public bool Visible;
            public string Name;
            public Point Location;

            public Toolbar(string name, bool visible, Point location)
            {
                Name = name;
                Location = location;
                Visible = visible;
            }
        }

        public enum DockType
        {
            None = 0,
            TopLeft = 1,
            TopMiddle = 2,
            TopRight = 3
        }
        #endregion
    }
}
