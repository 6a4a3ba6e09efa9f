/*
 * Checks the rules underneath Privacy Guard's jobs, using a main view model on its own
 * EngineFixture in each test. A refresh updates the existing view models in place. Unchanged
 * values raise no PropertyChanged. Presets are applied silently and announced afterwards, with
 * saving suppressed while they are set. The privacy level bands follow the percent. The original
 * state is saved only once. Unknown ids and a failing engine throw. Several tests change the state
 * by hand or through a second view model, then call RequestPrivacyState to reload from the engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.MVVM.View;
using Xunit;

namespace Jalsalio.UI.Tests.PrivacyGuard
{
    /// <summary>The rules that Privacy Guard's jobs rest on.</summary>
    public class PrivacyGuardRulesTests
    {
        [Fact]
        public void ARefresh_UpdatesTheTreeInPlace_SoTheSelectionStays()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                CategoryViewModel windows = viewModel.PrivacyStateViewModel.Categories[0];
                windows.Select(true);
                windows.Groups[1].IsSelected = true;
                GroupElementViewModel element = windows.Groups[1].Elements[0];

                // A second view model saves the recommended preset without the first one's
                // knowledge, so RequestPrivacyState on the first view model must pick up a changed
                // state.
                PrivacyGuardMainViewModel other = engine.Start();
                other.SetJalsalioRecommendedPrivacyState();
                other.SavePrivacyState(false, false);
                viewModel.RequestPrivacyState();

                // After the refresh, the category, group and element are the same objects with the
                // same selection; only their values have been updated.
                Assert.Same(windows, viewModel.PrivacyStateViewModel.Categories[0]);
                Assert.True(windows.IsSelected);
                Assert.False(windows.Groups[0].IsSelected);
                Assert.Same(windows.Groups[1], windows.SelectedGroup);
                Assert.Same(element, windows.Groups[1].Elements[0]);
                Assert.True(element.State);
                Assert.True(viewModel.PrivacyStateViewModel.IsAsRecommended);
            }
        }

        [Fact]
        public void AValueThatStays_RaisesNothing_AndARealChangeDoes()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                GroupElementViewModel feedback = viewModel.PrivacyStateViewModel.Elements.Single(e => e.Id == "FeedbackFrequency");
                string chosen = feedback.Value;
                var raised = new List<string>();
                feedback.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

                // Checking the radio button that is already chosen, and then refreshing from an
                // unchanged engine, raises no event at all.
                feedback.CheckRadioButton(chosen);
                viewModel.RequestPrivacyState();
                Assert.Empty(raised);

                // Checking another button raises State and CheckedRadioButton. The refresh raises
                // the same pair again and puts the old value back, because nothing was saved and
                // the engine still holds the first choice.
                feedback.CheckRadioButton(feedback.RadioButtons.First(r => !r.IsChecked).Id);
                viewModel.RequestPrivacyState();
                Assert.Equal(new[] { "State", "CheckedRadioButton", "State", "CheckedRadioButton" }, raised);
                Assert.Equal(chosen, feedback.Value);
            }
        }

        [Fact]
        public void PresetsAreSetSilently_ThenTold_AndTheViewsSaveNothingMeanwhile()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                PrivacyStateViewModel state = viewModel.PrivacyStateViewModel;
                GroupElementViewModel element = state.Elements.First(e => !e.IsAsRecommended);
                var suppressed = new List<bool>();
                var stateChanges = new List<string>();
                // SuppressSaveLoad is sampled at each State change: it is true while the preset
                // sets the element and false for the later SetState made by hand.
                element.PropertyChanged += (s, e) => { if (e.PropertyName == "State") suppressed.Add(element.SuppressSaveLoad); };
                // Each change is tagged with whether silent mode was on when it was raised. None
                // may be tagged as silent, and IsAsRecommended must be among the changes.
                state.PropertyChanged += (s, e) => stateChanges.Add(e.PropertyName + (state.RaisePropertiesSilentModeOn ? " silent" : string.Empty));

                viewModel.SetJalsalioRecommendedPrivacyState();
                element.SetState(!element.State);

                Assert.Equal(new[] { true, false }, suppressed);
                Assert.DoesNotContain(stateChanges, change => change.EndsWith(" silent"));
                Assert.Contains("IsAsRecommended", stateChanges);
            }
        }

        [Fact]
        public void PrivacyLevels_FollowTheShareAtTheRecommendedValue()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                // The state a fresh fixture loads, at 37 percent, counts as low.
                Assert.True(viewModel.IsPrivacyLevelLow);

                GroupElementViewModel[] off = viewModel.PrivacyStateViewModel.Elements.Where(e => !e.IsAsRecommended).ToArray();
                // Only elements that are neither as recommended nor mutually exclusive are
                // switched on, so radio elements keep their choice. This brings the level to 75
                // percent, which counts as medium.
                foreach (GroupElementViewModel element in off.Where(e => !e.IsMutuallyExclusive))
                    element.SetState(true);
                Assert.Equal(75, viewModel.PrivacyLevelPercent);
                Assert.True(viewModel.IsPrivacyLevelMedium);
                Assert.False(viewModel.IsPrivacyLevelLow || viewModel.IsPrivacyLevelHigh);
            }
        }

        [Fact]
        public void TheOriginalState_IsSavedOnlyOnce_AndTheViewIsTold()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                var told = new List<ViewActionEventArgs>();
                viewModel.ViewActionNeeded += told.Add;

                // The first call saves the original state and tells the view once, through
                // ViewActionNeeded, with a delayed message box. The second call, made after the
                // preset, raises nothing, and restoring gives back the first state rather than
                // full privacy.
                viewModel.SaveOriginalPrivacyStateIfNeeded();
                viewModel.SetFullPrivacyPrivacyState();
                viewModel.SaveOriginalPrivacyStateIfNeeded();
                viewModel.SetOriginalPrivacyState();

                Assert.Single(told);
                Assert.Equal(ViewBehavior.MessageBox, told[0].Behavior);
                Assert.NotNull(told[0].Message.DelayMs);
                Assert.False(viewModel.PrivacyStateViewModel.IsOfFullPrivacy);
            }
        }

        [Fact]
        public void Failures_UnknownElementsAndAFailingEngine_Throw()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                // An element id that the Windows/Diagnostics group does not contain throws
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => viewModel.SaveGroupElementConfirmed(new[] { "Windows", "Diagnostics", "None" }));

                // The state file is pointed into a folder that does not exist, so the save throws
                // InvalidOperationException. The fixture clears this variable when it is disposed.
                Environment.SetEnvironmentVariable("PRIVACYGUARD_STATE_FILE", Path.Combine(engine.Folder, "absent", "state.json"));
                Assert.Throws<InvalidOperationException>(() => viewModel.SavePrivacyState(false, false));
            }
        }
    }
}
