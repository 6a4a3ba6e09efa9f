namespace Jalsalio.UI.Utils
{
    public static class Functions
    {
        /// <summary>A one-argument action that does nothing.</summary>
        public static void Empty1Arg(object arg)
        {
        }
    }
}
