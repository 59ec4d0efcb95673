/*
 * Keeps one process-wide logger, which the factory builds on the first read of Instance.
 */
namespace DalviVia.WF.Logging
{
    public class GlobalLogger
    {
        private static ILogger _instance;

        public static ILogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = LoggingFactory.CreateGlobalLog();
                }

                return _instance;
            }
            set
            {
                // Assigning null makes the next read build a fresh global log.
                _instance = value;
            }
        }
    }
}
