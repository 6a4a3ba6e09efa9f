namespace Jalsalio.UI.Utils
{
    public static class StringExtensions
    {
        /// <summary>Escapes the spaces of a command-line value ("a b" gives "a%20b"), so it stays one argument.</summary>
        public static string EscapeSpaces(this string value)
        {
            return value?.Replace(" ", "%20");
        }
    }
}
