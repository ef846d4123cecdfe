/*
 * Declares helpers that work on file names. The Try methods report success and pass parsed ids
 * back as nullable values. One method builds a lock file name and an XML file name in a single
 * call. The pattern checks return a bool or a regex Match.
 */
using System;
using System.Text.RegularExpressions;
using DocSearchIntegration.Services.Contracts;

namespace DocSearchIntegration.Client.Helper
{
    public interface IFileHelper
    {
        bool TryGetVersionAndOrderId(string fileName, out int? orderId, out Guid? version);

        bool TryUpdateMessageId(string fileName, out Guid? messageId);

        void SafeDelete(string fileName);

        void GetDocSearchUpdateMessageFileName(int searchOrderId, string guidString, out string lockFileName, out string xmlFileName);

        /// <summary>
        /// Get the Menu update message file name for the message id
        /// </summary>
        string GetMenuUpdateFileName(UpdateMessageType messageType, Guid messageId);

        bool MatchingOrderSearchFileNamePattern(string fileNameWithoutExtension);

        /// <summary>
        /// Returning the Match rather than a bool lets callers check Success and read its groups.
        /// </summary>
        Match MatchingMenuUpdateFileNamePattern(string name);
    }
}
