namespace Jalsalio.UI.BCWipe.Shared.BCWipe.Model
{
    /// <summary>The licence of BCWipe as its library reports it.</summary>
    public class LicenseInfo
    {
        public bool IsLicensed { get; set; }

        public string Status { get; set; }
    }
}
