/*
 * Checks three shared BCWipe helpers on a machine where the BCWipe programs are not installed. The
 * exported licence call writes JSON to a file, which is parsed back into a LicenseInfo. The
 * registry trigger values are written, read and cleared under the current user's hive. The
 * launcher helpers answer false when the programs they would start are absent. The registry test
 * writes real values under HKCU, so it depends on the assembly-wide setting that runs tests one at
 * a time.
 */
using System.IO;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Utils;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel.Enums;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;
using DllExports = Jalsalio.UI.BCWipe.Shared.DllExports;

namespace Jalsalio.UI.Tests.BCWipe
{
    public class SharedUtilsTests
    {
        [Fact]
        public void TheLicenceCall_AnswersNotLicensed()
        {
            // GetTempFileName creates an empty file, so the exported call writes into an existing
            // path. The file is deleted before the asserts run, so a failing assert does not leave
            // it behind.
            string path = Path.GetTempFileName();
            // Starts at -1, so the assert on 0 also proves that the lambda really ran through
            // ExecuteExported.
            int result = -1;

            DllExports.BCWipe.ExecuteExported(() => { result = DllExports.BCWipe.GetLicenseInfoJson(path); });
            LicenseInfo info = JObject.Parse(File.ReadAllText(path)).ToObject<LicenseInfo>();
            File.Delete(path);

            Assert.Equal(0, result);
            Assert.False(info.IsLicensed);
        }

        [Fact]
        public void RegistryTriggers_ReadWhatTheOtherProgramWrote_AndClearIt()
        {
            // The DWord 1 is written straight into the key, as another program would write it,
            // before the helper reads it back as true.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BCWipeRegistry.Triggers.KeyPath))
                key.SetValue("PrivacyUpdated", 1, RegistryValueKind.DWord);
            Assert.True(BCWipeRegistry.Triggers.ReadPrivacyUpdated());

            BCWipeRegistry.Triggers.ClearPrivacyUpdated();
            Assert.False(BCWipeRegistry.Triggers.ReadPrivacyUpdated());

            // WriteAppView stores the enum member's name as a string, which is why the raw read
            // below compares against "Notifications".
            BCWipeRegistry.Triggers.WriteAppView(ApplicationView.Notifications);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BCWipeRegistry.Triggers.KeyPath))
                Assert.Equal("Notifications", key.GetValue("AppView"));
            BCWipeRegistry.Triggers.ClearAppView();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BCWipeRegistry.Triggers.KeyPath))
                Assert.Null(key.GetValue("AppView"));
        }

        [Fact]
        public void ApplicationInstanceManager_AnswersFalse_WhenTheProgramsAreAbsent()
        {
            Assert.False(ApplicationInstanceManager.ExecuteBCWipeGui("VIEW:NOTIFICATIONS"));
            Assert.False(ApplicationInstanceManager.ExecuteUtilityApp("APP:BCWIPE", false, true));
            Assert.False(ApplicationInstanceManager.StartRestoreRecentPrivacy(7, true, false));
            Assert.False(ApplicationInstanceManager.StartRestoreRecentPrivacy(7, true, true));
        }
    }
}
