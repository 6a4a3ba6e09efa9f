using System;
using System.IO;
using GalaSoft.MvvmLight.Ioc;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;

namespace Jalsalio.UI.Tests.PrivacyGuard
{
    /// <summary>
    /// A test's own privacy engine state and data folder (in a temporary folder), and the main view model joined
    /// to them as the programs join it.
    /// </summary>
    internal sealed class EngineFixture : IDisposable
    {
        public EngineFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "pg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("PRIVACYGUARD_STATE_FILE", Path.Combine(Folder, "state.json"));
            PrivacyGuardMainViewModel.PostRegister();
            SimpleIoc.Default.GetInstance<Recent>().DirectoryPath = Path.Combine(Folder, "data");
        }

        public string Folder { get; }

        /// <summary>A main view model that has loaded the engine, as a newly started program has.</summary>
        public PrivacyGuardMainViewModel Start()
        {
            var viewModel = new PrivacyGuardMainViewModel();
            viewModel.InitializeModel(Path.GetDirectoryName(typeof(EngineFixture).Assembly.Location), false);
            return viewModel;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PRIVACYGUARD_STATE_FILE", null);
            Directory.Delete(Folder, true);
        }
    }
}
