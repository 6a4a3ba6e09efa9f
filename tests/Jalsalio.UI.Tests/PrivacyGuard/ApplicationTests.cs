/*
 * Exercises the PrivacyGuard Application helpers that need no WPF. One test covers choosing the
 * localization file inside a language folder under the translations directory. The other covers
 * finding and starting the BCWipe GUI. Each test creates its own folders and files and removes
 * them in finally blocks. The second test writes a shell script as the GUI and marks it executable
 * with chmod, so it needs a shell and chmod to be present.
 */
using System;
using System.IO;
using Jalsalio.UI.BCWipe.Shared.Utils;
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
            // A random language name gives a folder that no real translation uses, so the lookups
            // see only the files this test writes.
            string language = "xx-" + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Application.DirectoryPathAppTranslations.FullName, language);
            Directory.CreateDirectory(folder);
            try
            {
                // An empty language folder throws FileNotFoundException. Once the language file
                // exists, it is returned, and once PrivacyGuard.txt also exists, PrivacyGuard.txt
                // is preferred over it.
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
        public void WithoutBCWipe_ThereIsNoGuiToStart_WithItTheGuiOpensTheTaskSet()
        {
            // Before the BCWipe folder and GUI file exist, no GUI path is found and StartBCWipeGui
            // throws FileNotFoundException.
            Assert.Null(Application.GetFilePathBCWipeGuiExe());
            Assert.Throws<FileNotFoundException>(() => Application.StartBCWipeGui(1));

            // Mono's program files folder is the current one; the GUI here is a script that keeps its arguments.
            DirectoryInfo folder = BCWipeSharedSoftware.DirectoryInfoJalsalioBCWipe;
            folder.Create();
            string gui = Path.Combine(folder.FullName, BCWipeSharedSoftware.FileNameBCWipeGuiExe);
            string kept = Path.Combine(folder.FullName, "args");
            // The script writes to args.tmp and then renames it, so the polling loop below never
            // reads a half-written file. The expected content shows that StartBCWipeGui(7) passes
            // the argument TASKSET:7.
            File.WriteAllText(gui, "#!/bin/sh\necho \"$@\" > args.tmp && mv args.tmp args\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + gui + "\"").WaitForExit();
            try
            {
                Application.StartBCWipeGui(7);
                for (int i = 0; i < 100 && !File.Exists(kept); i++)
                    System.Threading.Thread.Sleep(50);
                Assert.Equal("TASKSET:7", File.ReadAllText(kept).Trim());
            }
            finally
            {
                folder.Delete(true);
            }
        }
    }
}
