/*
 * Static helpers locate files relative to the running assembly and launch the BCWipe GUI. The
 * translations folder is found one level above the assembly's folder, and GetLocalizationFilePath
 * searches it for a language file. GetFilePathBCWipeGuiExe returns null when the executable is
 * absent, and StartBCWipeGui turns that null into a FileNotFoundException before running the file
 * with a task set argument.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.Resources.Localization;
using Jalsalio.UI.Utils;
using Jalsalio.UI.Windows;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.PrivacyGuard2.Utils
{
    public class Application
    {
        /// <summary>
        /// Gets the application directory.
        /// </summary>
        public static string DirectoryPath
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static System.Version Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        /// <summary>
        /// Gets the directory path
        /// where the application translations are stored.
        /// </summary>
        public static DirectoryInfo DirectoryPathAppTranslations
        {
            get
            {
                // The parent of the assembly's folder anchors the translations path. For an
                // assembly in X\bin, this gives X\bin, its parent X, and the result X\<translation
                // folder>\PrivacyGuard.
                var executingDirInfo = Directory.GetParent(Assembly.GetExecutingAssembly().Location);
                DirectoryInfo executableProgramDirInfo = null;
                try
                {
                    executableProgramDirInfo = executingDirInfo.Parent;
                }
                catch (Exception e)
                {
                    DebugLogger.Instance.Log(e);
                }
                return new DirectoryInfo(Path.Combine(executableProgramDirInfo.FullName, FileSystem.DirectoryNameTranslation, "PrivacyGuard"));
            }
        }

        public static string GetLocalizationFilePath(string localizationDirName)
        {
            DirectoryInfo diAppTranslations = null;
            // A missing translations directory yields an empty string, while a missing file inside
            // an existing localization folder throws. Callers must handle both outcomes.
            try
            {
                diAppTranslations = DirectoryPathAppTranslations;
            }
            catch (DirectoryNotFoundException)
            {
                return String.Empty;
            }
            string translationFilePath = Path.Combine(diAppTranslations.FullName, localizationDirName, "PrivacyGuard.txt");
            // PrivacyGuard.txt is preferred. When it is absent, the StringLocalizer.FileNameLang
            // file in the same localization folder is used instead.
            if (!FileSystem.FileExists(translationFilePath))
            {
                translationFilePath = Path.Combine(diAppTranslations.FullName, localizationDirName, StringLocalizer.FileNameLang);
                if (!FileSystem.FileExists(translationFilePath))
                {
                    throw new FileNotFoundException("Localization file not found");
                }
            }
            return translationFilePath;
        }

        public static string GetFilePathBCWipeGuiExe()
        {
            string filePath = null;
            string dirPathJalsalioBCWipe = BCWipeSharedSoftware.DirectoryInfoJalsalioBCWipe.FullName;
            // Both the directory and the executable must exist for a path to be returned.
            // Otherwise the result is null, which StartBCWipeGui checks for.
            if (Directory.Exists(dirPathJalsalioBCWipe)
                && FileSystem.FileExists(Path.Combine(dirPathJalsalioBCWipe, BCWipeSharedSoftware.FileNameBCWipeGuiExe)))
            {
                filePath = Path.Combine(dirPathJalsalioBCWipe, BCWipeSharedSoftware.FileNameBCWipeGuiExe);
            }
            else
            {
                return null;
            }
            return filePath;
        }

        public static void StartBCWipeGui(long taskSetId)
        {
            string filePathBCWipeGuiExe = GetFilePathBCWipeGuiExe();
            if (filePathBCWipeGuiExe == null)
            {
                throw new FileNotFoundException(BCWipeSharedSoftware.FileNameBCWipeGuiExe + " not found.", filePathBCWipeGuiExe);
            }
            // The task set id is passed as a single argument, so id 42 becomes "TASKSET:42".
            FileSystem.ExecuteFile(filePathBCWipeGuiExe, "TASKSET:" + taskSetId, false, false);
        }

    }
}
