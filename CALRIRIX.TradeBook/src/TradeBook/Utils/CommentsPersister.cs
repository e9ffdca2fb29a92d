/*
 * Saves and reloads an array of order comments as XML in a per-user file under the Config folder.
 * CommentPersister shares one XmlConfigurationService whose Storage is a CommentStorage; Save puts
 * the array into that storage and then writes it, while Load reads the file into it and then
 * returns its array.
 */
using System;
using System.Xml.Serialization;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.TradeBook.Utils
{
    [Serializable]
    [XmlRoot("OrderComments")]
    public sealed class CommentStorage
    {
        private const int CURRENT_FORMAT_VERSION = 1;

        int _fileFormatVersion;

        [XmlAttribute("FormatVersion")]
        public int FormatVersion
        {
            // Serialization always writes 1, whatever value was read in.
            get { return CURRENT_FORMAT_VERSION; }
            set { _fileFormatVersion = value; }
        }

        OrderComment[] _comments = new OrderComment[0];

        [XmlElement("OC")]
        public OrderComment[] OrderComments
        {
            get { return _comments; }
            // Null becomes an empty array, so the getter never returns null.
            set { _comments = value ?? new OrderComment[0]; }
        }
    }

    public static class CommentPersister
    {
        private const string TRADEBOOK_COMMENTS_FILE_NAME = "TradeBook_Comments.xml";
        private static readonly string _commentsFilePath;
        private static readonly XmlConfigurationService<CommentStorage> _configurationService;

        static CommentPersister()
        {
            _configurationService = new XmlConfigurationService<CommentStorage>();

            // The path is fixed once, when the class is first used; account x gives
            // .\Config\x\TradeBook_Comments.xml.
            _commentsFilePath = ".\\Config\\" + RemoteConfigService.Instance.GetUserAccount() + "\\TradeBook_Comments.xml";
        }

        public static void Save(OrderComment[] comments)
        {
            _configurationService.Storage.OrderComments = comments;

            _configurationService.Save(_commentsFilePath, "B");
        }

        public static OrderComment[] Load()
        {
            _configurationService.Load(_commentsFilePath);

            // Returns the shared storage's array, which the next Save or Load replaces.
            return _configurationService.Storage.OrderComments;
        }

    }
}
