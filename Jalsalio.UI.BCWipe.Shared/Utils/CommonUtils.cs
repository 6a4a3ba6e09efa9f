using System.Globalization;
using System.Threading;

namespace Jalsalio.UI.BCWipe.Shared.Utils
{
    public static class CommonUtils
    {
        /// <summary>Sets the UI culture of the current thread; null sets English.</summary>
        public static void SetCurrentThreadUICulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture = culture ?? CultureInfo.GetCultureInfo("en-US");
        }
    }
}
