using System;

namespace Jalsalio.UI.Utils.Exceptions
{
    /// <summary>A failure of the installed software itself, such as a missing or broken component.</summary>
    public class SoftwareException : Exception
    {
        public SoftwareException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
