/*
 * Declares the logger contract: leveled messages, exception reports, named commands and closing.
 */
using System;
using System.Runtime.CompilerServices;

namespace DalviVia.WF.Logging
{
    public interface ILogger
    {
        void Close();

        void Error(string message);

        /// <summary>
        /// When omitted, callerName is filled in by the compiler with the calling member's name.
        /// </summary>
        void Exception(Exception e, string message = "", [CallerMemberName] string callerName = "");

        void Info(string message);

        void Warning(string message);

        void Command(string message);
    }
}
