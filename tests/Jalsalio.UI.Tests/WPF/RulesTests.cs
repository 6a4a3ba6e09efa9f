/*
 * Checks two small helpers: RegistryBase.ValueExists against a throwaway key under HKCU, and
 * DisplayString's lookup of translations loaded from a text file of key=value lines.
 */
using System;
using System.IO;
using Jalsalio.UI.Resources.Localization;
using Jalsalio.UI.Windows;
using Microsoft.Win32;
using Xunit;

namespace Jalsalio.UI.Tests.WPF
{
    public class RulesTests
    {
        [Fact]
        public void RegistryBase_ValueExists_OnlyForAPresentValue()
        {
            string keyPath = "Software\\Jalsalio\\Tests\\" + Guid.NewGuid().ToString("N");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
                key.SetValue("Present", 1, RegistryValueKind.DWord);
            try
            {
                Assert.True(RegistryBase.ValueExists(keyPath, "Present", RegistryHive.CurrentUser, RegistryView.Registry64));
                Assert.False(RegistryBase.ValueExists(keyPath, "Absent", RegistryHive.CurrentUser, RegistryView.Registry64));
                // A missing subkey answers false, the same as a missing value, instead of
                // throwing.
                Assert.False(RegistryBase.ValueExists(keyPath + "\\None", "Present", RegistryHive.CurrentUser, RegistryView.Registry64));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(keyPath);
            }
        }

        [Fact]
        public void DisplayString_TranslatesWhatTheLoadedFileHolds_AndKeepsTheRestInEnglish()
        {
            string path = Path.GetTempFileName();
            // The file also holds a line without a separator and a line with an empty key; the
            // test checks only that Error is translated while the untranslated Warning stays in
            // English.
            File.WriteAllLines(path, new[] { "Error=Fehler", "no separator", "=ignored" });
            var displayString = new DisplayString();
            try
            {
                // Before LoadTranslation is called, the English key itself is returned.
                Assert.Equal("Error", displayString.GetLocalizedSingleString("Error"));
                displayString.LoadTranslation(path);
                Assert.Equal("Fehler", displayString.GetLocalizedSingleString("Error"));
                Assert.Equal("Warning", displayString.GetLocalizedSingleString("Warning"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
