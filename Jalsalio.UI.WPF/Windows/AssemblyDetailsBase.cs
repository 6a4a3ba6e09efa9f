using System;
using System.Reflection;

namespace Jalsalio.UI.Windows
{
    /// <summary>Details of the program's entry assembly.</summary>
    public abstract class AssemblyDetailsBase
    {
        public abstract bool IsBuiltWithDebug { get; }

        public static string EntryAssemblyTitle =>
            Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;

        public static Version EntryAssemblyVersion => Assembly.GetEntryAssembly()?.GetName().Version;
    }
}
