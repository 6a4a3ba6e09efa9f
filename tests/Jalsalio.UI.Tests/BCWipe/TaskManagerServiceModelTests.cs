/*
 * Drives TaskManagerServiceModel against a live service process over its pipe. It covers a full
 * session that wipes a file and a folder as one task set, the model's behaviour after the service
 * has gone, and a connection attempt with no service running. Each test that needs the service
 * gets its own TaskManagerServiceHost, whose disposal ends the process.
 */
using System;
using System.IO;
using System.Threading;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model;
using Xunit;

namespace Jalsalio.UI.Tests.BCWipe
{
    public class TaskManagerServiceModelTests
    {
        [Fact]
        public void TheServiceAnswersEvents_AndWipesATaskSetThenReportsItDone()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            string file = Path.Combine(folder, "trace.txt");
            File.WriteAllText(file, "x");

            using (var host = new TaskManagerServiceHost())
            using (TaskManagerServiceModel model = host.Connect(privacyGuardMode: true))
            {
                model.SetLicense(new LicenseInfo { IsLicensed = false });
                model.SendEventPrivacyGuardModeOff(-1001);

                long id = model.CreateTaskSet(new[] { file, Path.Combine(folder, "sub") });
                // Polls up to 50 times, 100 ms apart, which is about five seconds, before
                // asserting that the set is done, because the wipe runs in the service and not on
                // this thread.
                for (int i = 0; i < 50 && !model.IsTaskSetDone(id); i++)
                    Thread.Sleep(100);

                Assert.True(model.IsTaskSetDone(id));
                Assert.False(File.Exists(file));
                Assert.False(Directory.Exists(Path.Combine(folder, "sub")));
                // An id the service never issued throws InvalidOperationException rather than
                // answering false.
                Assert.Throws<InvalidOperationException>(() => model.IsTaskSetDone(id + 100));
                Assert.False(model.IsServiceExited);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AClosedPipe_RaisesPipeWorkerErrorInTheCaller_ThenThrowsIOException()
        {
            Exception raised = null;
            TaskManagerServiceModel model;
            using (var host = new TaskManagerServiceHost())
            {
                // The handler is attached inside the block, and leaving the block disposes the
                // host, so the service is killed while the model still holds its pipe.
                model = host.Connect();
                model.PipeWorkerError += error => raised = error;
            }

            for (int i = 0; i < 50 && !model.IsServiceExited; i++)
                Thread.Sleep(100);

            Assert.True(model.IsServiceExited);
            Assert.Throws<IOException>(() => model.SendEventPrivacyGuardModeOff(-1001));
            Assert.NotNull(raised);
            model.Dispose();
        }

        [Fact]
        public void WithoutTheService_ConnectingThrowsIOException()
        {
            // No host is started here, so the constructor itself throws IOException, the same
            // exception that Connect retries on.
            Assert.Throws<IOException>(() => new TaskManagerServiceModel(TaskManagerServiceModel.DataReceiveMechanism.PIPE, false, true));
        }
    }
}
