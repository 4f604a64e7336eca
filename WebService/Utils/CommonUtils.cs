using System;
using log4net;

namespace WebService.Utils
{
    public static class CommonUtils
    {
        /// <summary>
        /// Writes an information line to the log4net logger of that name.
        /// </summary>
        public static void Log4NetWriteInformation(string message, string loggerName)
        {
            LogManager.GetLogger(loggerName).Info(message);
        }

        /// <summary>
        /// Writes an error with its exception to the log4net logger of that name.
        /// </summary>
        public static void Log4NetWriteException(string message, Exception exception, string loggerName)
        {
            LogManager.GetLogger(loggerName).Error(message, exception);
        }
    }
}
