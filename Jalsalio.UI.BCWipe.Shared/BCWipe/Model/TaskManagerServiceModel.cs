/*
 * Sends commands to the Task Manager service and matches its answers by Id. Request writes a line,
 * then waits on _sync until ReadReplies, on its own thread, files an answer in _replies or records
 * a failure in _pipeError, and pulses. The constructor must start that thread before sending any
 * mode event, because every send waits for an answer only that thread can deliver. Once the
 * reading loop ends for any reason, _pipeError and IsServiceExited stay set, and any later request
 * whose answer is not already filed fails at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jalsalio.UI.BCWipe.Shared.BCWipe.Model
{
    /// <summary>
    /// A client of the BCWipe Task Manager service. It speaks over the service's named pipe, one JSON packet a
    /// line; each packet carries an Id and the service answers each with a packet of the same Id, within
    /// ReplyTimeoutMs. A worker thread reads the answers. Once the pipe has failed, the next request raises
    /// PipeWorkerError in the caller's thread and then throws IOException.
    /// </summary>
    public class TaskManagerServiceModel : IDisposable
    {
        public enum DataReceiveMechanism
        {
            PIPE
        }

        private const string PipeName = "Jalsalio.BCWipe.TaskManager";
        private const int ConnectTimeoutMs = 3000;
        private const int ReplyTimeoutMs = 10000;

        private readonly NamedPipeClientStream _pipe;
        private readonly StreamWriter _writer;
        private readonly object _sync = new object();
        /// <summary>
        /// Answers waiting to be taken, keyed by Id and guarded by _sync; a request removes its own
        /// entry when it takes it.
        /// </summary>
        private readonly Dictionary<long, JObject> _replies = new Dictionary<long, JObject>();
        /// <summary>
        /// Advanced with Interlocked.Increment, so the first packet carries Id 1 and concurrent
        /// requests get distinct Ids.
        /// </summary>
        private long _lastId;
        /// <summary>
        /// The pipe failure, set under _sync; once set it is never cleared, and every waiting
        /// request then stops waiting.
        /// </summary>
        private Exception _pipeError;

        public event Action<Exception> PipeWorkerError;

        /// <summary>
        /// Connects to the service (IOException when it does not answer) and tells it which programs' modes
        /// this client turns on.
        /// </summary>
        public TaskManagerServiceModel(DataReceiveMechanism mechanism, bool bcwipeGuiMode, bool privacyGuardMode)
        {
            _pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            try
            {
                // Connect throws TimeoutException if the service has not accepted within 3000 ms;
                // that case is rethrown as IOException.
                _pipe.Connect(ConnectTimeoutMs);
            }
            catch (TimeoutException exception)
            {
                _pipe.Dispose();
                throw new IOException("The BCWipe Task Manager service does not answer", exception);
            }
            // UTF-8 without a byte order mark, flushed on each WriteLine so a packet has reached
            // the pipe before its request starts waiting.
            _writer = new StreamWriter(_pipe, new UTF8Encoding(false)) { AutoFlush = true };
            // Background, so a thread blocked in ReadLine does not keep the process alive.
            new Thread(ReadReplies) { IsBackground = true, Name = "Task Manager service pipe worker" }.Start();

            if (bcwipeGuiMode)
                SendEvent("BCWipeGuiModeOn", 0);
            if (privacyGuardMode)
                SendEvent("PrivacyGuardModeOn", 0);
        }

        /// <summary>
        /// Set by the worker thread when the pipe ends or fails; it never returns to false.
        /// </summary>
        public bool IsServiceExited { get; private set; }

        public void SendEventPrivacyGuardModeOff(int code)
        {
            SendEvent("PrivacyGuardModeOff", code);
        }

        /// <summary>Privacy Guard's state-saving notification is no longer needed.</summary>
        public void SendEventPGNotificationOff()
        {
            SendEvent("PGNotificationOff", 0);
        }

        public void SetLicense(LicenseInfo licenseInfo)
        {
            Request(new JObject { ["Command"] = "SetLicense", ["License"] = JObject.FromObject(licenseInfo) });
        }

        /// <summary>Has the service wipe the files and folders; answers the id of the task set.</summary>
        public long CreateTaskSet(IEnumerable<string> items)
        {
            return (long)Request(new JObject { ["Command"] = "CreateTaskSet", ["Items"] = new JArray(items) })["TaskSetId"];
        }

        public bool IsTaskSetDone(long taskSetId)
        {
            return (bool)Request(new JObject { ["Command"] = "GetTaskSet", ["TaskSetId"] = taskSetId })["Done"];
        }

        public void Dispose()
        {
            _pipe.Dispose();
        }

        private void SendEvent(string name, int code)
        {
            Request(new JObject { ["Command"] = "Event", ["Name"] = name, ["Code"] = code });
        }

        private JObject Request(JObject packet)
        {
            long id = Interlocked.Increment(ref _lastId);
            packet["Id"] = id;
            try
            {
                // Locking the writer keeps lines from concurrent requests from interleaving.
                lock (_writer)
                {
                    _writer.WriteLine(packet.ToString(Formatting.None));
                }
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
            {
                // A failed write keeps any earlier error and falls through to the wait, which then
                // ends at once with no reply.
                lock (_sync)
                {
                    _pipeError = _pipeError ?? exception;
                }
            }

            JObject reply;
            lock (_sync)
            {
                // The deadline is fixed once, so waking for another Id only shortens the rest of
                // the wait: after a pulse at 4000 ms, Wait gets about 6000 ms more.
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(ReplyTimeoutMs);
                while (!_replies.TryGetValue(id, out reply) && _pipeError == null)
                {
                    TimeSpan left = deadline - DateTime.UtcNow;
                    // Wait returns false when the time runs out without a pulse.
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_sync, left))
                        throw new TimeoutException($"The BCWipe Task Manager service did not answer the {packet["Command"]} packet in time");
                }
                // Removes nothing when the loop ended on a pipe error.
                _replies.Remove(id);
            }
            // reply is null only when the loop ended on _pipeError; PipeWorkerError handlers run
            // on the caller's thread before the exception is thrown.
            if (reply == null)
            {
                PipeWorkerError?.Invoke(_pipeError);
                throw new IOException("The pipe to the BCWipe Task Manager service failed", _pipeError);
            }
            // An Error that is present and not JSON null becomes an InvalidOperationException
            // carrying its text.
            if (reply["Error"] != null && reply["Error"].Type != JTokenType.Null)
                throw new InvalidOperationException((string)reply["Error"]);
            return reply;
        }

        private void ReadReplies()
        {
            Exception error;
            try
            {
                var reader = new StreamReader(_pipe, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject reply = JObject.Parse(line);
                    lock (_sync)
                    {
                        // A second answer with the same Id replaces the first; PulseAll wakes
                        // every waiting request, and each one checks only its own Id.
                        _replies[(long)reply["Id"]] = reply;
                        Monitor.PulseAll(_sync);
                    }
                }
                // A clean end of the stream also counts as a failure.
                error = new EndOfStreamException("The BCWipe Task Manager service closed the pipe");
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is OperationCanceledException || exception is JsonException)
            {
                error = exception;
            }
            lock (_sync)
            {
                // Overwrites any error a write stored, so the reader's cause is the one kept; the
                // pulse frees every request still waiting.
                _pipeError = error;
                IsServiceExited = true;
                Monitor.PulseAll(_sync);
            }
        }
    }
}
