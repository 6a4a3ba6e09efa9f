/*
 * Talks to the privacy engine through temporary files. Each call writes its input JSON to a fresh
 * temp file when there is input, runs an export with the file's path, checks the result code and
 * reads the file back. ReadPrivacyState, SavePrivacyState and GetActionItems all go through
 * Exchange. RequestPrivacyState passes the document to ObjectReceived handlers on the calling
 * thread. DalLock is a lock for callers only; none of the model's own methods take it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL;
using Jalsalio.UI.BCWipe.Shared.DllExports;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;
using Newtonsoft.Json;
using Engine = Jalsalio.UI.BCWipe.Shared.DllExports.PrivacyGuard;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model
{
    /// <summary>
    /// Privacy Guard's model: the privacy engine (PrivacyGuard.dll, in the folder given) and the documents it
    /// hands over. A failing engine call throws InvalidOperationException; a missing engine, DllNotFoundException.
    /// </summary>
    public class PrivacyGuardModel
    {
        public PrivacyGuardModel(string directoryPath)
        {
            // Adds the folder to PATH before any engine call, since the DllImport library is
            // resolved at its first call.
            NativeLibraryPath.Include(directoryPath);
        }

        public event Action<BCWipeFamilyJsonDalObject> ObjectReceived;

        public object DalLock { get; } = new object();

        /// <summary>Whether a thread holds the lock (this one included).</summary>
        public bool IsLocked
        {
            get
            {
                // IsEntered covers the current thread; otherwise TryEnter fails at once if another
                // thread holds the lock. A lock it does get is released straight away, so the
                // answer is only a snapshot.
                if (Monitor.IsEntered(DalLock) || !Monitor.TryEnter(DalLock))
                    return true;
                Monitor.Exit(DalLock);
                return false;
            }
        }

        public void Lock(Action action)
        {
            // Monitor is re-entrant, so the action may call Lock again on the same thread.
            lock (DalLock)
            {
                action();
            }
        }

        public PrivacyStateDalObject ReadPrivacyState()
        {
            // No input is passed, so the engine starts from the empty temp file and writes the
            // document into it.
            return JsonConvert.DeserializeObject<PrivacyStateDalObject>(Exchange(path => Engine.GetPrivacyStateJson(path), null));
        }

        /// <summary>Reads the engine's document and hands it to ObjectReceived.</summary>
        public void RequestPrivacyState()
        {
            ObjectReceived?.Invoke(ReadPrivacyState());
        }

        public void SavePrivacyState(PrivacyStateDalObject state)
        {
            Exchange(path => Engine.SetPrivacyStateJson(path), JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        public IList<string> GetActionItems(string elementId)
        {
            // The export answers a count of items; any negative result maps to -1, a failure, and
            // any count such as 3 maps to 0, so Exchange accepts it and reads the array.
            return JsonConvert.DeserializeObject<List<string>>(Exchange(path => Engine.GetActionItemsJson(elementId, path) < 0 ? -1 : 0, null));
        }

        private static string Exchange(Func<string, int> export, string input)
        {
            // GetTempFileName creates an empty file with a unique name; the finally block deletes
            // it on success and on failure.
            string path = Path.GetTempFileName();
            try
            {
                if (input != null)
                    File.WriteAllText(path, input);
                int result = export(path);
                if (result != 0)
                    throw new InvalidOperationException($"The privacy engine failed ({result})");
                return File.ReadAllText(path);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
