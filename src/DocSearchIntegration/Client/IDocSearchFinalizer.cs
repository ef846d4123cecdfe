namespace DocSearchIntegration.Client
{
    /// <summary>
    /// Runs once per search, after its results, updates and file downloads have been handled.
    /// </summary>
    public interface IDocSearchFinalizer
    {
        /// <summary>
        /// This executes after all doc search activities.
        /// </summary>
        void FinalizeDocSearch();
    }
}
