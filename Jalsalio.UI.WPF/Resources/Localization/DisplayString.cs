using System.Collections.Generic;
using System.IO;

namespace Jalsalio.UI.Resources.Localization
{
    /// <summary>
    /// Root of the display strings. Each string is its English text, looked up in the loaded translation, whose
    /// lines read "English text=translated text".
    /// </summary>
    public class DisplayString
    {
        private readonly Dictionary<string, string> _translation = new Dictionary<string, string>();

        public string GetLocalizedSingleString(string value)
        {
            string translated;
            return value != null && _translation.TryGetValue(value, out translated) ? translated : value;
        }

        public void LoadTranslation(string filePath)
        {
            _translation.Clear();
            foreach (string line in File.ReadAllLines(filePath))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    _translation[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }
    }
}
