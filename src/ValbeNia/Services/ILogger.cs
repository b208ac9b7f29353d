/*
 * Logging contract with Trace, Debug, Info, Warning and Error levels plus an Exception entry. When
 * the caller leaves out the line number and file path, the compiler fills them in through the
 * caller attributes, so callers pass only the message or exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace ValbeNia.Services
{
    /// <summary>
    /// Custom Logger interface
    /// </summary>
    public interface ILogger 
    {
        void Trace(string msg, [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string file = default);

        void Debug(string msg, [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string file = default);

        void Info(string msg, [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string file = default);

        void Warning(string msg, [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string file = default);

        void Error(string msg, [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string file = default);

        void Exception(Exception ex, [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string file = default);
    }
}
