using System;
using log4net;

namespace Mitevik.Base.Application
{
    /// <summary>
    /// Central place where handled exceptions are logged, so callers can carry on after a failure.
    /// </summary>
    public static class ExceptionHandler
    {
        private static readonly ILog applicationLog = LogManager.GetLogger("Application");

        public static ILog ApplicationLog
        {
            get { return applicationLog; }
        }

        public static void Handle(Exception exception)
        {
            applicationLog.Error(exception.Message, exception);
        }
    }
}
