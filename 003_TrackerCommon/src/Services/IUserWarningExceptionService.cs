using System;
using System.Threading.Tasks;

namespace Tracker.Common.Services
{
    /// <summary>
    /// Records exceptions and can also tell the user about them.
    /// </summary>
    public interface IUserWarningExceptionService
    {
        void RegisterException(string message, Exception e);

        /// <summary>
        /// Records the exception, then shows the user the message with a button labelled okString.
        /// </summary>
        Task RegisterExceptionAndWarnUserAsync(string exceptionMessage, Exception e, string userMessage, string okString);

        /// <summary>
        /// Starts RegisterExceptionAndWarnUserAsync without waiting for the dialog to close.
        /// </summary>
        void RegisterExceptionAndWarnUser(string exceptionMessage, Exception e, string userMessage, string okString);
    }
}
