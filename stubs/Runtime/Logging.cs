// Stand-in for the VALRELIO platform's logging (VALRELIO.Runtime.Common.Logging): writes to standard error.
using System;

namespace VALRELIO.Runtime.Common.Logging
{
    public interface IGTPLog
    {
        void WriteExceptionLog(Exception ex);
    }

    public static class VALRELIOLogManager
    {
        public static T GetLogger<T>() where T : IGTPLog
        {
            return (T)(IGTPLog)new ConsoleLog();
        }

        private class ConsoleLog : IGTPLog
        {
            public void WriteExceptionLog(Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
        }
    }
}
