namespace Jalsalio.UI.Resources.Localization
{
    public static class StringLocalizer
    {
        /// <summary>The translation file shared by all programs of a language folder.</summary>
        public const string FileNameLang = "Lang.txt";
    }
}
