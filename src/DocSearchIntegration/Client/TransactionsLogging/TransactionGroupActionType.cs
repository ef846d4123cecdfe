/*
 * Four categories for grouping logged transactions, with default values zero through three.
 */
namespace DocSearchIntegration.Client.TransactionsLogging {
    public enum TransactionGroupActionType {
        DocSearch,
        FileDownload,
        Error,
        Connection
    }
}
