/*
 * Builds NLog events tagged with FirmId, SequenceNumber, OrderId, OrderStatus and Action for three
 * situations: a received SearchInfo, a bare optional order id, and a connection event. Each
 * overload logs under the given logger name. Each attaches an exception only when one is passed.
 * Each swallows any failure, so logging cannot interrupt the download or connection flow that
 * calls it.
 */
using System;
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Services;
using NLog;

namespace DocSearchIntegration.Client.TransactionsLogging
{
    public class TransactionLoggingManager
    {
        /// <summary>
        /// SequenceNumber and OrderStatus come from SearchInfoHelper. A null searchInfo or
        /// arguments throws inside the try, so that event is silently not logged.
        /// </summary>
        public void LogTransaction(SearchInfo searchInfo,
                TransactionGroupActionType actionType,
                CommandLineArguments commandLineArguments,
                Exception e,
                string loggerName,
                string message,
                LogLevel level
                )
        {
            try
            {
                // loggerName selects the logger and names the event. Callers pass
                // GetType().ToString(), so records are routed by the calling class.
                Logger logger = LogManager.GetLogger(loggerName);
                LogEventInfo info = new LogEventInfo(level, loggerName, message);
                info.Properties["FirmId"] = commandLineArguments.FirmId;
                info.Properties["SequenceNumber"] = SearchInfoHelper.GetSequenceNumber(searchInfo);
                info.Properties["OrderId"] = searchInfo.SearchOrderId;
                info.Properties["OrderStatus"] = SearchInfoHelper.GetOrderStatus(searchInfo);
                info.Properties["Action"] = actionType.ToString();
                if(e!=null)
                {
                    info.Exception = e;
                }
                logger.Log(info);
            }
            catch(Exception)
            {}
        }

       /// <summary>
       /// For events without a SearchInfo. FirmId still comes from the arguments, and the order
       /// fields use placeholders.
       /// </summary>
       public void LogTransaction(int? orderid,
                TransactionGroupActionType actionType,
                CommandLineArguments commandLineArguments,
                Exception e,
                string loggerName,
                string message,
                LogLevel level
                )
        {
            try
            {
                Logger logger = LogManager.GetLogger(loggerName);
                LogEventInfo info = new LogEventInfo(level, loggerName, message);
                info.Properties["FirmId"] = commandLineArguments.FirmId;
                info.Properties["SequenceNumber"] = "Not available";
                // For example, 42 is logged as "42" and null as "Not available".
                if (orderid != null)
                {
                    info.Properties["OrderId"] = orderid.Value.ToString();
                }
                else
                {
                    info.Properties["OrderId"] = "Not available";
                }
                info.Properties["OrderStatus"] = "Not available";
                info.Properties["Action"] = actionType.ToString();
                if (e != null)
                {
                    info.Exception = e;
                }
                logger.Log(info);
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// For connection events. The firm id is passed directly. The "Not Applicable" placeholders
        /// set these records apart from the "Not available" ones above.
        /// </summary>
        public void LogConnectionTransaction(int firmId,
            TransactionGroupActionType actionType,
            CommandLineArguments commandLineArguments,
            Exception e,
            string loggerName,
            string message,
            LogLevel level
            )
        {
            try
            {
                Logger logger = LogManager.GetLogger(loggerName);
                LogEventInfo info = new LogEventInfo(level, loggerName, message);
                info.Properties["FirmId"] = firmId;
                info.Properties["SequenceNumber"] = "Not Applicable";
                info.Properties["OrderId"] = "Not Applicable";
                info.Properties["OrderStatus"] = "Not Applicable";
                info.Properties["Action"] = actionType.ToString();
                if (e != null)
                {
                    info.Exception = e;
                }
                // NLog applies its configured rules for this level and logger name to decide
                // whether the event is written.
                logger.Log(info);
            }
            catch (Exception)
            { }
        }
    }
}
