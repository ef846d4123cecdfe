namespace DocSearchIntegration.Client
{
    /// <summary>
    /// Fetches the listed result files; each name must include its extension.
    /// </summary>
    public interface ISearchFileManager
    {
        /// <summary>
        /// Downloads the files from the cloud.
        /// </summary>
        /// <param name="files">The file names with extensions.</param>
        void DownloadFiles(params string[] files);
    }
}
