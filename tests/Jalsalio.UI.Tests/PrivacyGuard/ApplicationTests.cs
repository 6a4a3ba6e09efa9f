using System;
using System.IO;
using Jalsalio.UI.Resources.Localization;
using Xunit;
using Application = Jalsalio.UI.PrivacyGuard2.Utils.Application;

namespace Jalsalio.UI.Tests.PrivacyGuard
{
    /// <summary>The WPF-free helpers of the PrivacyGuard program itself.</summary>
    public class ApplicationTests
    {
        [Fact]
        public void GetLocalizationFilePath_PrefersPrivacyGuardTxt_FallsBackToTheLanguageFile_ElseThrows()
        {
            string language = "xx-" + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Application.DirectoryPathAppTranslations.FullName, language);
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Throws<FileNotFoundException>(() => Application.GetLocalizationFilePath(language));

                File.WriteAllText(Path.Combine(folder, StringLocalizer.FileNameLang), "Error=Fehler");
                Assert.Equal(Path.Combine(folder, StringLocalizer.FileNameLang), Application.GetLocalizationFilePath(language));

                File.WriteAllText(Path.Combine(folder, "PrivacyGuard.txt"), "Error=Fehler");
                Assert.Equal(Path.Combine(folder, "PrivacyGuard.txt"), Application.GetLocalizationFilePath(language));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WithoutBCWipe_ThereIsNoGuiToStart()
        {
            Assert.Null(Application.GetFilePathBCWipeGuiExe());
            Assert.Throws<FileNotFoundException>(() => Application.StartBCWipeGui(1));
        }
    }
}
