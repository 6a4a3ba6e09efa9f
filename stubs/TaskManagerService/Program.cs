// Stand-in for the BCWipe Task Manager service, a Windows service of another program: a console program that
// serves the named pipe that TaskManagerServiceModel speaks, one JSON packet a line, and answers each packet with
// the packet's Id. It records events and the licence (printing them), and takes task sets of files and folders
// to wipe: it deletes them in the background and then reports the task set done. Stop it by ending the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TaskManagerService
{
    internal static class Program
    {
        private const string PipeName = "Jalsalio.BCWipe.TaskManager";
        private static readonly Dictionary<long, bool> _taskSetsDone = new Dictionary<long, bool>();
        private static long _lastTaskSetId;

        private static void Main()
        {
            while (true)
            {
                var server = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                server.WaitForConnection();
                new Thread(() => Serve(server)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(NamedPipeServerStream server)
        {
            using (server)
            {
                var reader = new StreamReader(server, Encoding.UTF8);
                var writer = new StreamWriter(server, new UTF8Encoding(false)) { AutoFlush = true };
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        JObject packet = JObject.Parse(line);
                        var reply = new JObject { ["Id"] = packet["Id"] };
                        Handle(packet, reply);
                        writer.WriteLine(reply.ToString(Formatting.None));
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static void Handle(JObject packet, JObject reply)
        {
            switch ((string)packet["Command"])
            {
                case "Event":
                    Console.WriteLine($"event {packet["Name"]} {packet["Code"]}");
                    break;
                case "SetLicense":
                    Console.WriteLine($"licence {packet["License"].ToString(Formatting.None)}");
                    break;
                case "CreateTaskSet":
                    long id = Interlocked.Increment(ref _lastTaskSetId);
                    lock (_taskSetsDone)
                        _taskSetsDone[id] = false;
                    var items = packet["Items"].ToObject<List<string>>();
                    new Thread(() => Wipe(id, items)) { IsBackground = true }.Start();
                    reply["TaskSetId"] = id;
                    break;
                case "GetTaskSet":
                    bool done;
                    lock (_taskSetsDone)
                    {
                        if (!_taskSetsDone.TryGetValue((long)packet["TaskSetId"], out done))
                        {
                            reply["Error"] = "No such task set";
                            break;
                        }
                    }
                    reply["Done"] = done;
                    break;
                default:
                    reply["Error"] = "Unknown command";
                    break;
            }
        }

        private static void Wipe(long taskSetId, List<string> items)
        {
            foreach (string item in items)
            {
                try
                {
                    if (Directory.Exists(item))
                        Directory.Delete(item, true);
                    else
                        File.Delete(item);
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                {
                    Console.WriteLine($"task set {taskSetId}: {item}: {exception.Message}");
                }
            }
            lock (_taskSetsDone)
                _taskSetsDone[taskSetId] = true;
            Console.WriteLine($"task set {taskSetId} done");
        }
    }
}
