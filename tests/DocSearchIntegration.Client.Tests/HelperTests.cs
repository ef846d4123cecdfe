/*
 * Tests the client's helper classes in process, with no server and no client process. Each test
 * builds its input inline and asserts the exact names, ids, XML or exception type the helper
 * gives. Only the SafeXmlReader test touches the disk, through one temporary file that its finally
 * block deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Services;
using DocSearchIntegration.Services.Contracts;
using Xunit;

namespace DocSearchIntegration.Client.Tests {
    public class HelperTests {
        [Fact]
        public void FileHelperTellsOrderFilesFromMessageFiles() {
            var helper = new FileHelper();
            var messageId = Guid.NewGuid();

            // A bare number, a number with .xml and a number followed by underscore parts must all
            // count as order file names; the menu update name, which starts with letters, must
            // not.
            Assert.True(helper.MatchingOrderSearchFileNamePattern("123"));
            Assert.True(helper.MatchingOrderSearchFileNamePattern("123.xml"));
            Assert.True(helper.MatchingOrderSearchFileNamePattern("123_499_Equity"));
            Assert.False(helper.MatchingOrderSearchFileNamePattern("MenuFileUpdate_" + messageId));

            var menuFile = helper.GetMenuUpdateFileName(UpdateMessageType.MenuFileUpdate, messageId);
            Assert.Equal("MenuFileUpdate_" + messageId + ".xml", menuFile);
            Guid? read;
            // A folder in front of the name must not stop the message id from being read back from
            // a name that GetMenuUpdateFileName made.
            Assert.True(helper.TryUpdateMessageId("moved/" + menuFile, out read));
            Assert.Equal(messageId, read);
            // An order file name must give false and leave the out value null rather than an empty
            // Guid.
            Assert.False(helper.TryUpdateMessageId("moved/42.xml", out read));
            Assert.Null(read);

            string lockFile, xmlFile;
            // Order id 42 and version text g must give id_version names that differ only in the
            // lock and xml extensions.
            helper.GetDocSearchUpdateMessageFileName(42, "g", out lockFile, out xmlFile);
            Assert.Equal(new[] { "42_g.lock", "42_g.xml" }, new[] { lockFile, xmlFile });
        }

        [Fact]
        public void SafeXmlReaderAddsTheRootElementOfTheFile() {
            var path = Path.GetTempFileName();
            try {
                // The declaration and comment ahead of the root mean the test expects only the
                // Order element to be added under the given element, with none of the prolog.
                File.WriteAllText(path, "<?xml version=\"1.0\"?><!-- order --><Order><OrderId>42</OrderId></Order>");
                var xml = new XElement("Loaded");
                new SafeXmlReader().LoadWithLock(xml, path);
                Assert.Equal("42", (string)xml.Element("Order").Element("OrderId"));
            } finally {
                File.Delete(path);
            }
        }

        [Fact]
        public void OrderXmlHelperReadsTheOrderIdAnywhereAndTheVersionOnTheRootOnly() {
            var helper = new OrderXmlHelper();
            var version = Guid.NewGuid();

            // OrderId must be found under a nested element, and the given value 5 is expected back
            // when the XML has no OrderId. The version attribute is read from the root only, so
            // one on a child gives null.
            Assert.Equal(42, helper.GetOrderId(null, XElement.Parse("<Order><Head><OrderId>42</OrderId></Head></Order>")));
            Assert.Equal(5, helper.GetOrderId(5, XElement.Parse("<Order />")));
            Assert.Equal(version, helper.GetMessageVersion(null, XElement.Parse("<Order version=\"" + version + "\" />")));
            Assert.Null(helper.GetMessageVersion(null, XElement.Parse("<Order><Head version=\"" + version + "\" /></Order>")));
        }

        [Fact]
        public void SearchInfoHelperListsEachFileAsIdDotTypeAndNeedsBoth() {
            var order = new SearchInfo { SearchXml = "<Order><Files><File><Id>100</Id><Type>pdf</Type></File><File><Id>101</Id><Type>bin</Type></File></Files></Order>" };
            Assert.Equal(new[] { "100.pdf", "101.bin" }, order.GetFiles().ToArray());

            var withoutType = new SearchInfo { SearchXml = "<Order><File><Id>100</Id></File></Order>" };
            // The XmlException must come from the GetFiles call itself, before any enumeration,
            // when a File has an Id but no Type.
            Assert.Throws<XmlException>(() => withoutType.GetFiles());
        }

        [Fact]
        public void XElementHelperGetConvertsTheElementAndRefusesWhatItCannot() {
            var xml = XElement.Parse("<Order><OrderId>42</OrderId></Order>");

            // The text 42 converts to int. A missing element must give XmlException, a type Get
            // does not convert (long here) InvalidOperationException, and an empty name
            // ArgumentException.
            Assert.Equal(42, xml.Get<int>("OrderId"));
            Assert.Throws<XmlException>(() => xml.Get<int>("Missing"));
            Assert.Throws<InvalidOperationException>(() => xml.Get<long>("OrderId"));
            Assert.Throws<ArgumentException>(() => xml.Get<int>(""));
        }
    }
}
