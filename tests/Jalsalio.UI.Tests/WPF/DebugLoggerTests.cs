/*
 * Checks DebugLogger.Instance by reading back its log file, which LogText locates under the local
 * application data folder. The file is named after the entry assembly, or "Jalsalio" when there is
 * none. The tests never clear this shared file, so each message is a fresh GUID to keep the checks
 * apart from anything logged earlier.
 */
using System;
using System.IO;
using System.Reflection;
using Jalsalio.UI.Windows.Diagnostics;
using Xunit;

namespace Jalsalio.UI.Tests.WPF
{
    public class DebugLoggerTests
    {
        private static string LogText()
        {
            string name = Assembly.GetEntryAssembly()?.GetName().Name ?? "Jalsalio";
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jalsalio", "Logs", name + ".log");
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        [Fact]
        public void Try_CatchesAndLogsUnlessTheHandlerSaysNo_AndAlwaysRunsTheFinalAction()
        {
            string logged = Guid.NewGuid().ToString(), notLogged = Guid.NewGuid().ToString();
            Exception handled = null;
            int finals = 0;

            // The handler's return value decides logging: true logs the exception and false keeps
            // it out of the log. The final action runs in all three calls, including the one that
            // throws nothing, whose handler is never called.
            DebugLogger.Instance.Try(() => throw new InvalidOperationException(logged), ex => { handled = ex; return true; }, () => finals++);
            DebugLogger.Instance.Try(() => throw new InvalidOperationException(notLogged), ex => false, () => finals++);
            DebugLogger.Instance.Try(() => { }, ex => throw new Exception("not called"), () => finals++);

            Assert.Equal(logged, handled.Message);
            Assert.Equal(3, finals);
            Assert.Contains(logged, LogText());
            Assert.DoesNotContain(notLogged, LogText());
        }

        [Fact]
        public void Log_WritesEnforcedExceptionsAndHigherLevels_ButNotDebugMessagesOfAReleaseBuild()
        {
            string enforced = Guid.NewGuid().ToString(), warning = Guid.NewGuid().ToString(), debug = Guid.NewGuid().ToString();

            DebugLogger.Instance.Log(new Exception(enforced), enforce: true);
            DebugLogger.Instance.Log(warning, DebugLogger.LogLevel.Warning);
            // An exception caught by Try at Debug level is expected to stay out of the log.
            DebugLogger.Instance.Try(() => throw new Exception(debug), DebugLogger.LogLevel.Debug);

            Assert.Contains(enforced, LogText());
            Assert.Contains(warning, LogText());
            Assert.DoesNotContain(debug, LogText());
        }
    }
}
