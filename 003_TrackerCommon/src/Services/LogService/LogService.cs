using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using NLog;
using NLog.Config;
using NLog.Targets;
using ReactiveUI;

namespace Tracker.Common.Services.LogService
{
    public class LogService : ReactiveObject, ILogService
    {
        private readonly Logger logger;

        private readonly string fullPath;
        private string lastLogText;
        private long line;

        public LogService()
        {
            var fileName = "Log.txt";
            var simpleLayout = "${message}";
            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            fullPath = Path.Combine(folderPath, fileName);

            var config = new LoggingConfiguration();
            var fileTarget = GetFileTarget(simpleLayout);

            config.AddTarget("file", fileTarget);


            var rule = new LoggingRule("*", LogLevel.Debug, fileTarget);
            config.LoggingRules.Add(rule);

            LogManager.Configuration = config;

            if (AppInfo.ApplicationName == Enums.Configuration.ApplicationName.TrackViewer)
            {
                logger = LogManager.GetLogger("TrackViewerLog.log");
            }
            else if (AppInfo.ApplicationName == Enums.Configuration.ApplicationName.SmartTracker)
            {
                logger = LogManager.GetLogger("SmartTrackerLog.log");
            }
        }

        public string FilePath => fullPath;

        public string LastLogText
        {
            get => lastLogText;
            set => this.RaiseAndSetIfChanged(ref lastLogText, value);
        }

        public void Error(Exception ex)
        {
            Task.Run(() => logger.Error(GetTextFromException(ex, LogLevel.Error)));
            LastLogText = ex.Message;
        }

        public void Error(string message)
        {
            Task.Run(() => logger.Error(FormatText(message, LogLevel.Error)));
            LastLogText = message;
        }

        public void Error(string message, Exception ex)
        {
            Task.Run(() => logger.Error(FormatText(message, ex, LogLevel.Error)));
            LastLogText = message;
        }

        public void Info(Exception ex)
        {
            Task.Run(() => logger.Info(GetTextFromException(ex, LogLevel.Info)));
            LastLogText = ex.Message;
        }

        public void Info(string message)
        {
            Task.Run(() => logger.Info(FormatText(message, LogLevel.Info)));
            LastLogText = message;
        }

        public void Info(string message, Exception ex)
        {
            Task.Run(() => logger.Info(FormatText(message, ex, LogLevel.Info)));
            LastLogText = message;
        }

        public async Task<string> GetFileText(bool deleteOldFile)
        {
            return await Task.Run(() =>
            {
                var text = string.Empty;

                logger.Info("Getting log file");
                logger.Factory.Flush();

                using (var fs = File.Open(fullPath, FileMode.OpenOrCreate))
                using (var reader = new StreamReader(fs))
                    text = reader.ReadToEnd();

                if (!string.IsNullOrEmpty(text) & deleteOldFile) DeleteOldLogFile();

                return text;
            });
        }

        public void RestartLog()
        {
            DeleteOldLogFile();
        }

        public byte[] GetArrayBytesLog()
        {
            byte[] bytes = null;

            try
            {
                using (var stream = File.OpenRead(fullPath))
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    bytes = ms.ToArray();
                }
            }
            catch (IOException io)
            {
                Info("Can't access to log file.", io);
            }
            catch (Exception e)
            {
                Info("Can't convert log file: " + e.Message, e);
            }

            return bytes;
        }

        private FileTarget GetFileTarget(string layout)
        {
            return new FileTarget
            {
                FileName = fullPath,
                Layout = layout,
                DeleteOldFileOnStartup = false,
                // Reopened for each write, so a write after RestartLog empties the file starts at
                // its beginning.
                KeepFileOpen = false,
            };
        }

        private ConsoleTarget GetConsoleTarget(string layout)
        {
            return new ConsoleTarget {Layout = layout};
        }

        private void DeleteOldLogFile()
        {
            File.WriteAllText(fullPath, string.Empty);
        }


        private string FormatText(string text, LogLevel level)
        {
            return string.Format("{0}|{1}|{2}|AppLoger|{3}.",
                                 line++, DateTimeOffset.UtcNow.ToString("O"), level.ToString().ToUpper(), text);
        }

        private string FormatText(string text, Exception ex, LogLevel level)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(FormatText(text, level));
            stringBuilder.AppendLine(GetTextFromException(ex, level));

            return stringBuilder.ToString();
        }

        private string GetTextFromException(Exception ex, LogLevel level)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(FormatText("--EXCEPTION--", level));
            stringBuilder = AppendLinesForException(stringBuilder, ex, level);

            var innerException = ex.InnerException;

            while (innerException != null)
            {
                stringBuilder.AppendLine(FormatText("--INNER EXCEPTION--", level));

                stringBuilder = AppendLinesForException(stringBuilder, innerException, level);

                innerException = innerException.InnerException;
            }

            return stringBuilder.ToString();
        }

        private StringBuilder AppendLinesForException(StringBuilder stringBuilder, Exception ex, LogLevel level)
        {
            stringBuilder.AppendLine(FormatText(string.Format("EXCEPTION TYPE: {0}", ex.GetType()), level));
            stringBuilder.AppendLine(FormatText("EXCEPTION MESSAGE: " + ex.Message, level));
            stringBuilder.AppendLine(FormatText("EXCEPTION SOURCE: " + ex.Source, level));

            var exceptionParameter = ExceptionParameter(ex, level);
            if (!string.IsNullOrWhiteSpace(exceptionParameter))
            {
                stringBuilder.AppendLine(FormatText(exceptionParameter + ".", level));
            }

            stringBuilder.AppendLine(FormatText("EXCEPTION STACKTRACE: " + ex.StackTrace + ".", level));

            return stringBuilder;
        }

        private string ExceptionParameter(Exception ex, LogLevel level)
        {
            var stringBuilder = new StringBuilder();

            if (ex is ArgumentException aex)
            {
                stringBuilder.AppendLine(FormatText("EXCEPTION PARAM NAME: " + aex.ParamName, level));
            }

            if (ex is System.Net.WebException wex)
            {
                stringBuilder.AppendLine(FormatText(string.Format("EXCEPTION STATUS: {0}", wex.Status), level));
            }

            if (ex is FileNotFoundException fnfEx)
            {
                stringBuilder.AppendLine(FormatText("FILENAME: " + fnfEx.FileName, level));
                stringBuilder.AppendLine(FormatText("FUSION LOG: " + fnfEx.FusionLog, level));
            }

            return stringBuilder.ToString();
        }
    }
}
