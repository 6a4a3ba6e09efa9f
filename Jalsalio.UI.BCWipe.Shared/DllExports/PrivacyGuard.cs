using System.Runtime.InteropServices;

namespace Jalsalio.UI.BCWipe.Shared.DllExports
{
    /// <summary>
    /// The exports of the privacy engine. The privacy state goes in and out whole, as a JSON document in the file
    /// whose path is passed. They answer 0 on success; GetActionItemsJson answers the number of items it wrote,
    /// as a JSON array of paths, for the element's action to clean.
    /// </summary>
    public static class PrivacyGuard
    {
        public const string FileName = "PrivacyGuard.dll";

        [DllImport(FileName, CharSet = CharSet.Unicode)]
        public static extern int GetPrivacyStateJson(string filePath);

        [DllImport(FileName, CharSet = CharSet.Unicode)]
        public static extern int SetPrivacyStateJson(string filePath);

        [DllImport(FileName, CharSet = CharSet.Unicode)]
        public static extern int GetActionItemsJson(string elementId, string filePath);
    }
}
