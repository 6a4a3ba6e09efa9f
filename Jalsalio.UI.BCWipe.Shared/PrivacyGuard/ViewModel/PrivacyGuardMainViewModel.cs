using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.MVVM.View;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.Resources.Localization;
using Jalsalio.UI.Utils.Exceptions;
using Jalsalio.UI.Windows;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    /// <summary>
    /// Privacy Guard's main view model: the privacy state from the engine as a tree of view models, the presets,
    /// the saved original and recent states, and the saving through the engine. It names no WPF type.
    /// </summary>
    public class PrivacyGuardMainViewModel : BaseMainViewModel
    {
        private const string StateNameOriginal = "OriginalPrivacyState";
        private const string StateNameRecent = "RecentPrivacyState";

        private readonly Recent _recent;
        private string _directoryPath;
        private bool _bcwipeFunctionality;
        private PrivacyStateDalObject _state;

        public PrivacyGuardMainViewModel()
        {
            DisplayString = SimpleIoc.Default.GetInstance<DisplayString>();
            _recent = SimpleIoc.Default.GetInstance<Recent>();
        }

        public DisplayString DisplayString { get; }

        public PrivacyStateViewModel PrivacyStateViewModel { get; private set; }

        public PrivacyGuardModel Model { get; private set; }

        public TaskManagerServiceModel ServiceModel { get; protected set; }

        public int PrivacyLevelPercent => PrivacyStateViewModel?.PrivacyLevelPercent ?? 0;

        public bool IsPrivacyLevelLow => PrivacyLevelPercent < 50;

        public bool IsPrivacyLevelMedium => PrivacyLevelPercent >= 50 && PrivacyLevelPercent < 80;

        public bool IsPrivacyLevelHigh => PrivacyLevelPercent >= 80;

        public bool IsRecentPrivacyStateSaved => _recent.Exists(StateNameRecent);

        public bool IsModelPrivacyStateFilled => PrivacyStateViewModel != null && PrivacyStateViewModel.Categories.Count > 0;

        public bool IsModelDalLocked => Model != null && Model.IsLocked;

        /// <summary>Registers what the view model takes from SimpleIoc, where the program has not.</summary>
        public static void PostRegister()
        {
            if (!SimpleIoc.Default.IsRegistered<Recent>())
                SimpleIoc.Default.Register<Recent>();
            if (!SimpleIoc.Default.IsRegistered<DisplayString>())
                SimpleIoc.Default.Register(() => new DisplayStringPrivacyGuard2() as DisplayString);
        }

        /// <summary>
        /// Loads the engine from the folder and reads the privacy state. A missing engine throws a SoftwareException
        /// wrapping a SoftwareException around the loader's error; a failing one answers false. Without the BCWipe
        /// functionality, an element's action deletes its items itself.
        /// </summary>
        public virtual bool InitializeModel(string directoryPathPrivacyGuard, bool instantiateBCWipeFunctionality)
        {
            _directoryPath = directoryPathPrivacyGuard;
            _bcwipeFunctionality = instantiateBCWipeFunctionality;
            Model = new PrivacyGuardModel(directoryPathPrivacyGuard);
            Model.ObjectReceived += Model_ObjectReceived;
            try
            {
                RequestPrivacyState();
                return true;
            }
            catch (Exception exception) when (exception is DllNotFoundException || exception is EntryPointNotFoundException)
            {
                throw new SoftwareException("The privacy engine cannot be loaded",
                    new SoftwareException($"{BCWipeSharedSoftware.FileNamePrivacyGuardDll} is missing or damaged", exception));
            }
            catch (InvalidOperationException exception)
            {
                DebugLogger.Instance.Log(exception, true);
                return false;
            }
        }

        public void RequestPrivacyState()
        {
            Model.RequestPrivacyState();
        }

        /// <summary>
        /// Hands the state to the engine. With checkRecommendedOnly the answer is whether the engine now holds the
        /// recommended values, otherwise whether it took the state; updateSavedRecent saves it as the recent state too.
        /// </summary>
        public virtual bool SavePrivacyState(bool updateSavedRecent, bool checkRecommendedOnly)
        {
            Model.SavePrivacyState(_state);
            if (updateSavedRecent)
                SaveRecentPrivacyState();
            return !checkRecommendedOnly
                || Model.ReadPrivacyState().Elements.All(e => e.Value == e.Recommended);
        }

        /// <summary>Hands the engine the value of the one element that the ids (category, group, element) name.</summary>
        public virtual void SaveGroupElementConfirmed(IList<string> hierarchyIds)
        {
            GroupElementViewModel element = PrivacyStateViewModel?.Categories.FirstOrDefault(c => c.Id == hierarchyIds[0])
                ?.Groups.FirstOrDefault(g => g.Id == hierarchyIds[1])
                ?.Elements.FirstOrDefault(e => e.Id == hierarchyIds[2]);
            if (element == null)
                throw new ArgumentException("No such element: " + string.Join("/", hierarchyIds), nameof(hierarchyIds));

            PrivacyStateDalObject engineState = Model.ReadPrivacyState();
            ElementDalObject engineElement = engineState.Categories.FirstOrDefault(c => c.Id == hierarchyIds[0])
                ?.Groups.FirstOrDefault(g => g.Id == hierarchyIds[1])
                ?.Elements.FirstOrDefault(e => e.Id == hierarchyIds[2]);
            if (engineElement == null)
                throw new ArgumentException("The engine has no element " + string.Join("/", hierarchyIds), nameof(hierarchyIds));
            engineElement.Value = element.Value;
            Model.SavePrivacyState(engineState);
            SaveRecentPrivacyState();
        }

        public void SetJalsalioRecommendedPrivacyState()
        {
            Assign(element => element.Recommended);
        }

        public void SetFullPrivacyPrivacyState()
        {
            Assign(element => element.FullPrivacy);
        }

        /// <summary>Sets the saved original state; when none is saved, saves the current one as the original and throws FileNotFoundException.</summary>
        public void SetOriginalPrivacyState()
        {
            if (!_recent.Exists(StateNameOriginal))
            {
                SaveOriginalPrivacyStateIfNeeded();
                throw new FileNotFoundException("No original privacy state is saved", StateNameOriginal);
            }
            AssignSaved(StateNameOriginal);
        }

        /// <summary>Sets the saved recent state; FileNotFoundException when none is saved.</summary>
        public void ApplyRecentPrivacyState()
        {
            AssignSaved(StateNameRecent);
        }

        public void SaveRecentPrivacyState()
        {
            _recent.Save(StateNameRecent, Values());
        }

        /// <summary>Saves the current state as the original once, before anything changes it, and tells the user.</summary>
        public void SaveOriginalPrivacyStateIfNeeded()
        {
            if (_recent.Exists(StateNameOriginal) || !IsModelPrivacyStateFilled)
                return;
            _recent.Save(StateNameOriginal, Values());
            RaiseViewActionNeeded(new ViewActionEventArgs(ViewBehavior.MessageBox, new ViewMessage(
                "The current privacy settings are saved as the original ones: Reset restores them.", ViewMessage.MessageKind.Info) { DelayMs = 500 }));
        }

        /// <summary>Loads the translation of the current UI culture, where one is installed beside the program's folder.</summary>
        public void ApplyCurrentLocalization()
        {
            string directory = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_directoryPath)) ?? string.Empty,
                FileSystem.DirectoryNameTranslation, "PrivacyGuard", CultureInfo.CurrentUICulture.Name);
            string filePath = new[] { "PrivacyGuard.txt", StringLocalizer.FileNameLang }
                .Select(name => Path.Combine(directory, name)).FirstOrDefault(File.Exists);
            if (filePath != null)
                DisplayString.LoadTranslation(filePath);
        }

        /// <summary>Tells the Task Manager service to take down Privacy Guard's state-saving notification.</summary>
        public void ServiceTriggerOffPGNotification()
        {
            if (ServiceModel != null)
            {
                ServiceModel.SendEventPGNotificationOff();
                return;
            }
            using (var serviceModel = new TaskManagerServiceModel(TaskManagerServiceModel.DataReceiveMechanism.PIPE, false, false))
                serviceModel.SendEventPGNotificationOff();
        }

        /// <summary>
        /// Has the Task Manager service wipe the items, where the BCWipe functionality is on and the service is
        /// installed: the task set's id. Null where the items are to be deleted without it.
        /// </summary>
        internal long? CreateWipeTaskSet(IList<string> items)
        {
            if (!_bcwipeFunctionality || !BCWipeSharedSoftware.IsInstalledBCWipeService)
                return null;
            const string message = "The BCWipe Task Manager service cannot be reached";
            if (ServiceModel == null)
                throw new ApplicationException(message, new SystemException("Privacy Guard is not connected to the service"));
            try
            {
                return ServiceModel.CreateTaskSet(items);
            }
            catch (IOException exception)
            {
                throw new ApplicationException(message, new SystemException(exception.Message, exception));
            }
            catch (SystemException exception) when (exception.GetType() == typeof(SystemException))
            {
                throw new ApplicationException(message, exception);
            }
        }

        internal void RaisePrivacyStateChanged()
        {
            PrivacyStateViewModel?.RaiseStateChanged();
            RaisePropertyChanged(nameof(PrivacyLevelPercent));
            RaisePropertyChanged(nameof(IsPrivacyLevelLow));
            RaisePropertyChanged(nameof(IsPrivacyLevelMedium));
            RaisePropertyChanged(nameof(IsPrivacyLevelHigh));
        }

        private void Model_ObjectReceived(BCWipeFamilyJsonDalObject received)
        {
            var state = received as PrivacyStateDalObject;
            if (state == null)
                return;
            _state = state;
            if (PrivacyStateViewModel == null || !Update(state))
            {
                var privacyState = new PrivacyStateViewModel();
                int index = 0;
                foreach (CategoryDalObject category in state.Categories)
                    privacyState.Categories.Add(new CategoryViewModel(category, index++, this));
                PrivacyStateViewModel = privacyState;
                RaisePropertyChanged(nameof(PrivacyStateViewModel));
            }
            RaisePrivacyStateChanged();
        }

        /// <summary>Takes the engine's values into the tree when it holds the same elements; false when it does not.</summary>
        private bool Update(PrivacyStateDalObject state)
        {
            Dictionary<string, ElementDalObject> elements = state.Elements.ToDictionary(e => e.Id);
            List<GroupElementViewModel> current = PrivacyStateViewModel.Elements.ToList();
            if (current.Count != elements.Count || current.Any(e => !elements.ContainsKey(e.Id)))
                return false;
            foreach (GroupElementViewModel element in current)
                element.Update(elements[element.Id]);
            return true;
        }

        private IDictionary<string, string> Values()
        {
            return PrivacyStateViewModel.Elements.ToDictionary(element => element.Id, element => element.Value);
        }

        private void AssignSaved(string stateName)
        {
            IDictionary<string, string> values = _recent.Load(stateName);
            Assign(element => values.TryGetValue(element.Id, out string value) ? value : element.Value);
        }

        private void Assign(Func<GroupElementViewModel, string> value)
        {
            PrivacyStateViewModel.RaisePropertiesSilentModeOn = true;
            foreach (GroupElementViewModel element in PrivacyStateViewModel.Elements)
                element.Assign(value(element));
            PrivacyStateViewModel.RaisePropertiesSilentModeOn = false;
            RaisePrivacyStateChanged();
        }
    }
}
