/*
 * Saves and restores the trade book layout as XML. TradeBookStorage is the serialized shape, and
 * Persister copies values into and out of the single Storage object of a generic XML configuration
 * service. The file path is fixed per user account when the class is first used. Save fills
 * Storage from its arguments and then writes the file. Load reads the file and then hands every
 * field back through out parameters.
 */
using System;
using System.Xml.Serialization;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.TradeBook.Utils
{
    [Serializable]
    [XmlRoot("TradeBook")]
    public sealed class TradeBookStorage
    {
        /// <summary>
        /// A fresh storage holds an empty array rather than null.
        /// </summary>
        public TradeBookConfiguration[] Views { get; set; } = new TradeBookConfiguration[0];
        public int SelectedTabIndex { get; set; }
        public bool UseSoundNotification { get; set; } = true;
        public bool UseCustomSoundFile { get; set; }
        public string CustomSoundFile { get; set; } = string.Empty;
        public bool UseCustomOCSoundFile { get; set; }
        public string CustomOCSoundFile { get; set; } = string.Empty;
        public bool ShowHeatmap { get; set; }
        /// <summary>
        /// In milliseconds, with the same default as TradeBookOptions.BlinkInterval.
        /// </summary>
        public int BlinkInterval { get; set; } = 2000;
    }

    /// <summary>
    /// Keeps the trade book views and options in .\Config\&lt;account&gt;\TradeBookLayout.xml.
    /// </summary>
    public static class Persister
    {
        private static readonly string _layoutFilePath;
        private static readonly XmlConfigurationService<TradeBookStorage> _configurationService;

        /// <summary>
        /// Runs once, on first use of Persister. The account is read at that moment, so the path
        /// does not follow a later change of account.
        /// </summary>
        static Persister()
        {
            _configurationService = new XmlConfigurationService<TradeBookStorage>();
            _layoutFilePath = ".\\Config\\" + RemoteConfigService.Instance.GetUserAccount() + "\\TradeBookLayout.xml";
        }

        public static void Save(TradeBookConfiguration[] configurations, int selectedTabIndex, bool useSoundNotification,
            bool useCustomSoundFile, string customSoundFile, bool useCustomOCSoundFile, string customOCSoundFile,
            bool showHeatmap, int blinkInterval)
        {
            // Overwrites every field of the service's Storage object, so each save writes the full
            // set of settings. Arguments are stored exactly as given.
            TradeBookStorage storage = _configurationService.Storage;
            storage.Views = configurations;
            storage.SelectedTabIndex = selectedTabIndex;
            storage.UseSoundNotification = useSoundNotification;
            storage.UseCustomSoundFile = useCustomSoundFile;
            storage.CustomSoundFile = customSoundFile;
            storage.UseCustomOCSoundFile = useCustomOCSoundFile;
            storage.CustomOCSoundFile = customOCSoundFile;
            storage.ShowHeatmap = showHeatmap;
            storage.BlinkInterval = blinkInterval;
            _configurationService.Save(_layoutFilePath, "B");
        }

        /// <summary>
        /// Without a saved file: no views, the first tab, sounds on, no heatmap, 2 s blinks.
        /// </summary>
        public static TradeBookConfiguration[] Load(out int selectedTabIndex, out bool useSoundNotification,
            out bool useCustomSoundFile, out string customSoundFile, out bool useCustomOCSoundFile, out string customOCSoundFile,
            out bool showHeatmap, out int blinkInterval)
        {
            // The file is read before Storage is touched, so the values below come from whatever
            // Storage holds after this call.
            _configurationService.Load(_layoutFilePath);
            TradeBookStorage storage = _configurationService.Storage;
            selectedTabIndex = storage.SelectedTabIndex;
            useSoundNotification = storage.UseSoundNotification;
            useCustomSoundFile = storage.UseCustomSoundFile;
            customSoundFile = storage.CustomSoundFile;
            useCustomOCSoundFile = storage.UseCustomOCSoundFile;
            customOCSoundFile = storage.CustomOCSoundFile;
            showHeatmap = storage.ShowHeatmap;
            blinkInterval = storage.BlinkInterval;
            // Returns the array that Storage holds, not a copy, so changing its elements changes
            // Storage too.
            return storage.Views;
        }
    }
}
