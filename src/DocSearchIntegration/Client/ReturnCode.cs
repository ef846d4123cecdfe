/*
 * Integer process return codes: zero for success and negative values for failures.
 */
namespace DocSearchIntegration.Client {
    
    
    internal static class ReturnCode {
        
        public const int Fatal = -1;
        
        public const int WrongArgs = -2;
        
        /// <summary>
        /// The only non-negative code.
        /// </summary>
        public const int Success = 0;
        
        public const int AnotherInstanceAlreadyRunning = -3;
    }
}
