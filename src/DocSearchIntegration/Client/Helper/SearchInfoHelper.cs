/*
 * Extension methods that parse a SearchInfo's SearchXml and read from it. They build file names as
 * "Id.Type" from every File element, and read the first SequenceNumber and Status values,
 * returning an empty string when one is absent. Each call parses the XML again, and malformed XML
 * makes XElement.Parse throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using DocSearchIntegration.Services;

namespace DocSearchIntegration.Client.Helper {
    internal static class SearchInfoHelper {
        public static IEnumerable<string> GetFiles(this SearchInfo searchInfo) {
            var xml = XElement.Parse(searchInfo.SearchXml);
            var files = xml.XPathSelectElements("//File");

            IList<string> result = new List<string>();
            foreach (var file in files) {
                // For example, <File><Id>7</Id><Type>pdf</Type></File> gives "7.pdf". Get throws
                // XmlException when either child is missing.
                result.Add(string.Format("{0}.{1}" , file.Get<string>("Id") , file.Get<string>("Type")));
            }

            return result;
        }

        public static string GetSequenceNumber(this SearchInfo searchInfo) {
            var xml = XElement.Parse(searchInfo.SearchXml);
            // A missing element casts to null, which is replaced by an empty string below.
            var seqNum = (string) xml.Descendants("SequenceNumber").FirstOrDefault();
            if (seqNum == null) {
                seqNum = string.Empty; // no seq num.
            }

            return seqNum;
        }

        public static string GetOrderStatus(this SearchInfo searchInfo) {
            var xml = XElement.Parse(searchInfo.SearchXml);
            var orderStatus = (string) xml.Descendants("Status").FirstOrDefault();
            if (orderStatus == null) {
                orderStatus = string.Empty; // no orderStatus.
            }

            return orderStatus;
        }
    }
}
