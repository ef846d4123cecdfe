/*
 * Reads an XML file while holding it exclusively, and pauses then retries when another process has
 * it open. Each retry is a recursive call guarded by a counter compared with the retry limit. Any
 * other IOException, or a sharing error once the limit is reached, is rethrown.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace DocSearchIntegration.Client {
    internal class SafeXmlReader {
        [ThreadStatic] private int retryCount;
        private readonly int retryInterval;
        private readonly int numberRetry;

        /// <summary>
        /// Defaults are 5 attempts with 500 ms between them.
        /// </summary>
        public SafeXmlReader() : this(5, 500) {}

        public SafeXmlReader(int numberRetry , int retryInterval) {
            // A non-positive value leaves the field at 0. With numberRetry 0, the first sharing
            // error gives 1 < 0, which is false, so it rethrows at once.
            if (numberRetry > 0) {
                this.numberRetry = numberRetry;
            }

            if (retryInterval > 0) {
                this.retryInterval = retryInterval;
            }
        }

        public void LoadWithLock(XElement xml , string fileName) {
            try {
                // FileShare.None makes the open fail while another handle is open, and blocks
                // others while this read runs.
                using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None)) {
                    using (var xreader = new XmlTextReader(stream)) {
                        // No resolver, so external resources referenced by the file are not
                        // fetched.
                        xreader.XmlResolver = null;
                        xreader.MoveToContent();
                        // The file's root node is appended as a child of xml, so the caller passes
                        // a container element to fill.
                        xml.Add(XNode.ReadFrom(xreader));
                    }
                }
            } catch (IOException ioex) {
                retryCount++;
                // Strict "<" means that with the default 5 and a counter starting at 0, failures 1
                // to 4 retry and the fifth rethrows.
                if (IsSharingException(ioex) && retryCount < numberRetry) {
                    Thread.Sleep(retryInterval);
                    LoadWithLock(xml , fileName);
                } else {
                    throw; // not an sharing exception or retried n times.
                }
            }
        }

        private static bool IsSharingException(IOException ioex) {
            // ERROR_SHARING_VIOLATION as an HRESULT, whatever the language of the message.
            return ioex.HResult == unchecked((int)0x80070020);
        }
    }
}
