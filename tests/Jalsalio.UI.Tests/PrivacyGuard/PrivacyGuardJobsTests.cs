/*
 * Runs Privacy Guard's jobs end to end through PrivacyGuardMainViewModel: loading the state tree,
 * saving presets, single elements and radio choices, keeping the original and recent states, and
 * performing an element's action. Each test makes its own EngineFixture. A later call to
 * engine.Start builds a new view model that reloads from the same state file, which is how a test
 * proves that a save actually reached the engine. Element finds an element by id across all
 * categories and throws if the id is absent or repeated. Ids builds the category, group and
 * element id path that SaveGroupElementConfirmed takes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Xunit;

namespace Jalsalio.UI.Tests.PrivacyGuard
{
    /// <summary>Privacy Guard's jobs through its main view model and the engine stand-in.</summary>
    public class PrivacyGuardJobsTests
    {
        private static GroupElementViewModel Element(PrivacyGuardMainViewModel viewModel, string id)
        {
            return viewModel.PrivacyStateViewModel.Elements.Single(element => element.Id == id);
        }

        private static IList<string> Ids(GroupElementViewModel element)
        {
            return new[] { element.Group.Category.Id, element.Group.Id, element.Id };
        }

        [Fact]
        public void TheStateIsLoaded_IntoCategoriesGroupsAndElements()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                PrivacyStateViewModel state = viewModel.PrivacyStateViewModel;

                // These expected ids and counts describe the state a fresh fixture loads: three
                // categories, eight elements, and 37 percent before anything is changed.
                Assert.Equal(new[] { "Windows", "Apps", "Traces" }, state.Categories.Select(c => c.Id));
                CategoryViewModel windows = state.Categories[0];
                Assert.Equal(new[] { "Diagnostics", "Advertising" }, windows.Groups.Select(g => g.Id));
                // On load, each category's first group is its selected group.
                Assert.Same(windows.Groups[0], windows.SelectedGroup);
                Assert.NotNull(windows.Groups[0].LinkUrl);

                GroupElementViewModel feedback = Element(viewModel, "FeedbackFrequency");
                Assert.True(feedback.IsMutuallyExclusive);
                Assert.Equal("Automatic", feedback.RadioButtons.Single(r => r.IsChecked).Id);
                Assert.False(Element(viewModel, "DiagnosticDataRequiredOnly").State);
                Assert.Equal(ActionType.ProcessButton, Element(viewModel, "ThumbnailCacheOff").Action.Type);
                Assert.Equal(8, state.Elements.Count());
                Assert.Equal(37, viewModel.PrivacyLevelPercent);
                Assert.True(viewModel.IsModelPrivacyStateFilled);
            }
        }

        [Fact]
        public void TheRecommendedPreset_IsSavedThroughTheEngine()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                viewModel.SetJalsalioRecommendedPrivacyState();
                // After this save with both arguments true, the restarted model reports
                // IsRecentPrivacyStateSaved. In the full-privacy test, whose successful save
                // passes false for both arguments, it does not.
                Assert.True(viewModel.SavePrivacyState(true, true));

                PrivacyGuardMainViewModel restarted = engine.Start();
                // The recommended preset is not full privacy, yet it still rates 100 percent and
                // counts as a high level.
                Assert.True(restarted.PrivacyStateViewModel.IsAsRecommended);
                Assert.False(restarted.PrivacyStateViewModel.IsOfFullPrivacy);
                Assert.Equal(100, restarted.PrivacyLevelPercent);
                Assert.True(restarted.IsPrivacyLevelHigh);
                Assert.True(restarted.IsRecentPrivacyStateSaved);
            }
        }

        [Fact]
        public void TheFullPrivacyPreset_IsSavedThroughTheEngine()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                viewModel.SetFullPrivacyPrivacyState();
                Assert.True(viewModel.SavePrivacyState(false, false));
                // Right after a successful save, the call with the second argument true answers
                // false.
                Assert.False(viewModel.SavePrivacyState(false, true));

                PrivacyGuardMainViewModel restarted = engine.Start();
                Assert.True(restarted.PrivacyStateViewModel.IsOfFullPrivacy);
                Assert.Equal("Off", Element(restarted, "LocationHistory").Value);
                Assert.False(restarted.IsRecentPrivacyStateSaved);
            }
        }

        [Fact]
        public void OneToggledElement_IsSavedAlone()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                GroupElementViewModel advertising = Element(viewModel, "AdvertisingIdOff");
                // Two elements are toggled, but only the advertising one is passed to
                // SaveGroupElementConfirmed, so after a restart the other element is back to
                // false.
                Element(viewModel, "DiagnosticDataRequiredOnly").SetState(true);
                advertising.SetState(true);
                viewModel.SaveGroupElementConfirmed(Ids(advertising));

                PrivacyGuardMainViewModel restarted = engine.Start();
                Assert.True(Element(restarted, "AdvertisingIdOff").State);
                Assert.False(Element(restarted, "DiagnosticDataRequiredOnly").State);
                Assert.True(restarted.IsRecentPrivacyStateSaved);
            }
        }

        [Fact]
        public void OneRadioChoice_IsSaved()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                GroupElementViewModel history = Element(viewModel, "LocationHistory");
                history.CheckRadioButton("Day");
                // Checking one radio button clears the others, so exactly one of the three stays
                // checked.
                Assert.Equal(new[] { false, true, false }, history.RadioButtons.Select(r => r.IsChecked));
                viewModel.SaveGroupElementConfirmed(Ids(history));

                // Start builds a fresh view model from the saved state, so "Day" here comes from
                // the engine and not from the history object above.
                Assert.Equal("Day", Element(engine.Start(), "LocationHistory").Value);
            }
        }

        [Fact]
        public void TheOriginalState_IsSavedOnceAndRestored_OrMissingThrows()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                // Before any original state has been saved, restoring it throws
                // FileNotFoundException.
                Assert.Throws<FileNotFoundException>(() => viewModel.SetOriginalPrivacyState());

                viewModel.SetFullPrivacyPrivacyState();
                viewModel.SavePrivacyState(false, false);
                // The original is saved only after full privacy has been written, yet restoring it
                // yields the values first loaded (Automatic, 37 percent) rather than full privacy.
                viewModel.SaveOriginalPrivacyStateIfNeeded();
                viewModel.SetOriginalPrivacyState();
                viewModel.SavePrivacyState(false, false);

                PrivacyGuardMainViewModel restarted = engine.Start();
                Assert.Equal("Automatic", Element(restarted, "FeedbackFrequency").Value);
                Assert.Equal(37, restarted.PrivacyLevelPercent);
            }
        }

        [Fact]
        public void TheRecentState_IsSavedAndApplied()
        {
            using (var engine = new EngineFixture())
            {
                PrivacyGuardMainViewModel viewModel = engine.Start();
                // With nothing saved as the recent state, applying it throws
                // FileNotFoundException.
                Assert.Throws<FileNotFoundException>(() => viewModel.ApplyRecentPrivacyState());
                viewModel.SetFullPrivacyPrivacyState();
                // SaveRecentPrivacyState keeps the preset without writing it to the engine. The
                // restarted model is not at full privacy until the recent state is applied and
                // saved.
                viewModel.SaveRecentPrivacyState();

                PrivacyGuardMainViewModel restarted = engine.Start();
                Assert.False(restarted.PrivacyStateViewModel.IsOfFullPrivacy);
                restarted.ApplyRecentPrivacyState();
                restarted.SavePrivacyState(false, false);
                Assert.True(engine.Start().PrivacyStateViewModel.IsOfFullPrivacy);
            }
        }

        [Fact]
        public void AnAction_DeletesTheItemsWithoutTheService_OrFindsNothing()
        {
            using (var engine = new EngineFixture())
            {
                // The folder named after the element id, inside the fixture's folder, is filled
                // with one file and one folder, which the action then deletes.
                string items = Path.Combine(engine.Folder, "RecentDocumentsOff");
                Directory.CreateDirectory(Path.Combine(items, "folder"));
                File.WriteAllText(Path.Combine(items, "a.lnk"), "x");
                PrivacyGuardMainViewModel viewModel = engine.Start();

                GroupElementViewModel recent = Element(viewModel, "RecentDocumentsOff");
                Assert.True(recent.PerformAction());
                // No service is running, so the deletion happens locally and the task set id
                // equals TaskSetIdDeletedLocally. The message counts both entries as "2 item(s)".
                Assert.Equal(GroupElementViewModel.TaskSetIdDeletedLocally, recent.PerformActionGeneratedTaskSetId);
                Assert.Empty(Directory.GetFileSystemEntries(items));
                Assert.Contains("2 item(s)", recent.GetActionSuccessfullyCompletedMessage());

                // RecycleBinEmptied's action answers false in this setup, where the test created
                // no items for it.
                Assert.False(Element(viewModel, "RecycleBinEmptied").PerformAction());
            }
        }
    }
}
