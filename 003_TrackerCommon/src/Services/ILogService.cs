/*
 * Declares logging of errors and info messages, each with an optional exception. It also gives
 * access to the log as a path, last text, file text or bytes, and can restart it.
 */
using System;
using System.Threading.Tasks;

namespace Tracker.Common.Services
{
    public interface ILogService
    {
        string LastLogText { get; }
        string FilePath { get; }

        void Error(Exception ex);
        void Error(string message);
        void Error(string message, Exception ex);

        void Info(string message);
        void Info(string message, Exception ex);

        Task<string> GetFileText(bool deleteOldFile);

        byte[] GetArrayBytesLog();
        void RestartLog();
    }
}
