/*
 * Keeps named privacy states as indented JSON maps of element id to value, one file per name in
 * DirectoryPath. Exists, Load and Save all go through FilePath, so a saved name is found again
 * only while DirectoryPath is unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    /// <summary>Saved privacy states (element id to value), each a JSON file of Privacy Guard's data folder.</summary>
    public class Recent
    {
        public string DirectoryPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jalsalio", "PrivacyGuard");

        public bool Exists(string name)
        {
            return File.Exists(FilePath(name));
        }

        /// <summary>FileNotFoundException when that state was never saved.</summary>
        public IDictionary<string, string> Load(string name)
        {
            if (!Exists(name))
                throw new FileNotFoundException("No " + name + " is saved", FilePath(name));
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath(name)));
        }

        public void Save(string name, IDictionary<string, string> values)
        {
            // The folder is created first because File.WriteAllText fails when it is missing; an
            // existing file of the same name is overwritten.
            Directory.CreateDirectory(DirectoryPath);
            File.WriteAllText(FilePath(name), JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        private string FilePath(string name)
        {
            return Path.Combine(DirectoryPath, name + ".json");
        }
    }
}
