/*
 * Classifies working-folder files by name and extracts ids from them. A name beginning with digits
 * is an order file, and its XML yields an order id and version. A name with a GUID-shaped run
 * after an underscore is an update message file. The class also builds those file names and
 * deletes files while tolerating locks.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using DocSearchIntegration.Services.Contracts;

namespace DocSearchIntegration.Client.Helper {
    public class FileHelper : IFileHelper {
        /// <summary>
        /// The lookbehind requires an underscore directly before the GUID-shaped text. Letters are
        /// not limited to hex, so a match Guid cannot parse makes new Guid throw FormatException.
        /// </summary>
        private const string MessageFileNamePattern = @"(?<=_)[0-9a-zA-Z]{8}-[0-9a-zA-Z]{4}-[0-9a-zA-Z]{4}-[0-9a-zA-Z]{4}-[0-9a-zA-Z]{12}";
        /// <summary>
        /// Anchored at both ends, so the whole tested string must be digits.
        /// </summary>
        private const string OrderSearchFileNamePattern = @"^\d+$";

        /// <summary>
        /// Only files whose name starts with digits are loaded as order XML. A file that matches
        /// but is malformed is an order file with no order id or version.
        /// </summary>
        public bool TryGetVersionAndOrderId(string fileName , out int? orderId , out Guid? version) {
            var orderXmlHelper = new OrderXmlHelper();
            orderId = null;
            version = null;


            var justNameOfFile = Path.GetFileNameWithoutExtension(fileName);

            // For example, "123_499_Equity.xml" becomes "123_499_Equity", and its first part "123"
            // matches.
            if (MatchingOrderSearchFileNamePattern(justNameOfFile)) {
                XElement doc;
                try {
                    // Only XmlException is treated as a malformed order file. Other load errors,
                    // such as a locked file's IOException, reach the caller.
                    doc = XElement.Load(fileName);
                } catch (XmlException) {
                    return true;
                }
                // Each helper returns the value passed in when its element or attribute is absent,
                // so a missing id or version stays null.
                orderId = orderXmlHelper.GetOrderId(orderId, doc);
                version = orderXmlHelper.GetMessageVersion(version, doc);
                return true;
            }

            return false;
        }


        public bool MatchingOrderSearchFileNamePattern(string fileNameWithoutExtension) {
            // One extension is stripped if present, so "123.xml" is tested as "123".
            if (Path.HasExtension(fileNameWithoutExtension)) {
                fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileNameWithoutExtension);
            }
            // NameWithoutExtension pattern matching
            if (Regex.IsMatch(fileNameWithoutExtension, OrderSearchFileNamePattern)) {
                return true;
            }
            // with suffix like _499_Equity

            // split _ and get first value and than pattern match
            var arr = fileNameWithoutExtension.Split(new[] { '_' });
            if (arr.Length >= 1) {
                var justSearchId = arr[0];
                if (Regex.IsMatch(justSearchId, OrderSearchFileNamePattern)) {
                    return true;
                }
            }

            return false;
        }

        public void GetDocSearchUpdateMessageFileName(int searchOrderId , string guidString , out string lockFileName , out string xmlFileName) {
            // For example, order 42 and GUID string g give "42_g.lock" and "42_g.xml".
            lockFileName = string.Format("{0}_{1}.lock" , searchOrderId , guidString);
            xmlFileName = string.Format("{0}_{1}.xml" , searchOrderId, guidString);
        }

        public bool TryUpdateMessageId(string fileName , out Guid? messageId) {
            messageId = null;
            var justNameOfFile = Path.GetFileNameWithoutExtension(fileName);

            var match = MatchingMenuUpdateFileNamePattern(justNameOfFile);

            if (match != null && match.Success) {
                messageId = new Guid(match.Value);
                return true;
            }

            return false;
        }

        public string GetMenuUpdateFileName(UpdateMessageType messageType , Guid messageId) {
            // The type name is followed by an underscore, which is exactly what
            // MessageFileNamePattern's lookbehind needs, so these names are recognised by
            // TryUpdateMessageId.
            return string.Format("{0}_{1}.xml" , messageType , messageId);
        }

        public Match MatchingMenuUpdateFileNamePattern(string name) {
            if (Path.HasExtension(name)) {
                name = Path.GetFileNameWithoutExtension(name);
            }

            // Regex.Match never returns null; when nothing matches, Success is false.
            return Regex.Match(name, MessageFileNamePattern);
        }

        public void SafeDelete(string fileName) {
            if (string.IsNullOrEmpty(fileName)) {
                return;
            }

            // The file may already have been removed, and that case returns quietly.
            if (!File.Exists(fileName)) {
                return;
            }

            try {
                File.Delete(fileName);
            } catch (IOException) { // file locked. means merging service is doing some work on it and will delete on it's own time.
                return;
            }
        }
    }
}
