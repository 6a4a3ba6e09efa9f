using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Jalsalio.UI.Windows.Diagnostics
{
    /// <summary>
    /// Writes time-stamped lines to the log file of the running program in the local application data folder
    /// (Jalsalio\Logs\&lt;entry assembly&gt;.log). Debug-level messages and exceptions are written in debug builds
    /// only; higher levels, exceptions logged with enforce, and the exceptions that Try catches are always written.
    /// </summary>
    public class DebugLogger
    {
        public enum LogLevel { Debug, Information, Warning, Error }

        private static readonly Lazy<DebugLogger> _instance = new Lazy<DebugLogger>(() => new DebugLogger());

        private readonly object _fileLock = new object();
        private readonly string _filePath;
        private readonly bool _verbose;

        public static DebugLogger Instance => _instance.Value;

        private DebugLogger()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            string name = entry?.GetName().Name ?? "Jalsalio";
            _filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jalsalio", "Logs", name + ".log");
            var debuggable = entry?.GetCustomAttribute<DebuggableAttribute>();
            _verbose = Debugger.IsAttached || (debuggable != null && debuggable.IsJITTrackingEnabled);
        }

        public void Log(string message)
        {
            Log(message, LogLevel.Debug);
        }

        public void Log(string message, LogLevel level)
        {
            if (_verbose || level > LogLevel.Debug)
                Write(level.ToString(), message);
        }

        public void Log(Exception exception, bool enforce = false)
        {
            if (enforce || _verbose)
                Write(LogLevel.Error.ToString(), exception?.ToString());
        }

        /// <summary>
        /// Runs the action. What it throws is caught and handed to onException, whose answer tells whether the
        /// exception is still logged (without a handler it is); onFinally runs in any case.
        /// </summary>
        public void Try(Action action, Func<Exception, bool> onException = null, Action onFinally = null)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                if (onException == null || onException(exception))
                    Log(exception, true);
            }
            finally
            {
                onFinally?.Invoke();
            }
        }

        public void Try(Action action, LogLevel level)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Log(exception.ToString(), level);
            }
        }

        private void Write(string level, string text)
        {
            try
            {
                lock (_fileLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                    File.AppendAllText(_filePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{Process.GetCurrentProcess().Id}] {level}: {text}{Environment.NewLine}");
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
