/*
 * Writes an element to a file as indented UTF-8 while holding it exclusively, and pauses then
 * retries when the file is open elsewhere. It returns itself so calls can be chained. Retries are
 * recursive calls. A non-sharing error, or running out of retries, is logged and rethrown.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using DocSearchIntegration;

namespace DocSearchIntegration.Client {
    internal class SafeXmlWriter {
        [ThreadStatic] private int retryCount;
        /// <summary>
        /// The initializer's 500 ms survives a non-positive constructor argument, because the
        /// constructor assigns only positive values.
        /// </summary>
        private readonly int retryInterval = 500;

        /// <summary>
        /// Stays 0 for a non-positive argument. The "&lt;=" check then fails on the first error (1
        /// &lt;= 0), so nothing is retried.
        /// </summary>
        private readonly int numberRetry;

        public SafeXmlWriter() : this(5, 500) {}

        public SafeXmlWriter(int numberRetry , int retryInterval) {
            if (numberRetry > 0) {
                this.numberRetry = numberRetry;
            }

            if (retryInterval > 0) {
                this.retryInterval = retryInterval;
            }
        }

        public SafeXmlWriter SaveWithLock(XElement xml , string fileName) {
            try {
                // FileMode.Create truncates an existing file once the exclusive open succeeds.
                using (var stream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None)) {
                    using (var xw = new XmlTextWriter(stream, Encoding.UTF8)) {
                        xw.Formatting = Formatting.Indented;
                        xml.Save(xw);
                    }
                }

                return this;
            } catch (IOException ioex) {
                retryCount++;
                // "<=" allows up to five retries with the default 5, one more than SafeXmlReader's
                // "<".
                if (IsSharingException(ioex) && retryCount <= numberRetry) {
                    Thread.Sleep(retryInterval);
                    SaveWithLock(xml , fileName);
                    // A failure inside the nested call propagates from there, since this catch
                    // block does not cover it.
                    return this;
                }

                // Goes straight to the ClientContext logger, bypassing LogHelper's debug-mode
                // check.
                ClientContext.GetLogger()
                .Info(string.Format("failed to write {0} retried {1} ", fileName, retryCount));

                throw; // not an sharing exception or retried n times.
            }
        }

        private static bool IsSharingException(IOException ioex) {
            // ERROR_SHARING_VIOLATION as an HRESULT, whatever the language of the message.
            return ioex.HResult == unchecked((int)0x80070020);
        }
    }
}
