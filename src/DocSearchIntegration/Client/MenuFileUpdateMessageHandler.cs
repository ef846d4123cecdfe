/*
 * Saves the SearchDetails element of a menu-file update message into the search file folder, under
 * a name FileHelper derives from the message type and id. The folder comes from the constructor or
 * the searchFileFolder app setting. CanHandle admits only MenuFileUpdate, and
 * SearchInfoHandler.HandleUpdateMessage checks it before calling Handle.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Services.Contracts;

namespace DocSearchIntegration.Client
{
    // upon receiving a menu file update message
    // it will save search details to the file with the most recent version
    public class MenuFileUpdateMessageHandler : IUpdateMessageHandler
    {
        private readonly string searchFileFolder;

        public MenuFileUpdateMessageHandler()
            : this(null, null)
        {
        }

        /// <summary>
        /// A null or empty folder falls back to the searchFileFolder app setting.
        /// </summary>
        public MenuFileUpdateMessageHandler(string searchFileFolder, string menuFileName)
        {
            this.searchFileFolder = string.IsNullOrEmpty(searchFileFolder)
                ? ConfigurationManager.AppSettings["searchFileFolder"]
                : searchFileFolder;
        }

        public void Handle(UpdateMessage message)
        {
            IFileHelper fileHelper = new FileHelper();

            // This check sits outside the try, so a missing folder propagates to the caller
            // instead of being logged.
            if (string.IsNullOrEmpty(searchFileFolder))
            {
                throw new InvalidOperationException("search file folder not specified");
            }

            // XML, IO and configuration errors are logged and swallowed, so the caller carries on
            // as if the message was handled. Other exceptions propagate.
            try
            {

                string menuFileMostRecent = Path.Combine(searchFileFolder, fileHelper.GetMenuUpdateFileName(
                    message.MessageType, message.MessageId));

                XElement xmlContent = XElement.Parse(message.MessageBody);
                // XElement.Save with a path overwrites any file already at that name.
                XElementHelper.GetElement(xmlContent, "SearchDetails").Save(menuFileMostRecent);
            }
            catch (XmlException ex)
            {
                LogHelper.LogError(ex);
            }
            catch (IOException ex)
            {
                LogHelper.LogError(ex);
            }
            catch (ConfigurationErrorsException ex)
            {
                LogHelper.LogError(ex);
            }
        }

        public bool CanHandle(UpdateMessageType messageType)
        {
            return messageType == UpdateMessageType.MenuFileUpdate;
        }
    }
}
