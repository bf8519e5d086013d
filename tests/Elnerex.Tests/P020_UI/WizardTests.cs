using System.Collections.Generic;
using Elnerex.Shell;
using Elnerex.UI.Controls.Wizard;
using Xunit;

namespace Elnerex.Tests.P020
{
    public class WizardTests
    {
        private class StepPage : Page
        {
            private readonly string m_title;
            private readonly List<string> m_log;
            internal bool Valid = true;
            internal bool Navigable = true;

            internal StepPage(string title, List<string> log) { m_title = title; m_log = log; }
            public override string Title => m_title;
            public override bool IsNavigable => Navigable;
            public override bool ValidateData(Wizard.ValidationReason validationReason) => Valid;
            public override void UpdateData(bool save) => m_log.Add((save ? "store " : "load ") + m_title);
        }

        private class StepSection : Section { }

        [Fact]
        public void NextBackFinish_FollowPageOrder_AndRespectValidation()
        {
            var log = new List<string>();
            var type = new StepPage("type", log);
            var icons = new StepPage("icons", log);
            var tags = new StepPage("tags", log);
            var progress = new StepPage("progress", log) { Navigable = false };
            var section = new StepSection();
            section.AddPage(icons);
            section.AddPage(tags);
            var wizard = new Wizard();
            bool finished = false;
            wizard.FinishWizard += (s, e) => finished = true;
            wizard.AddPage(type, false);
            wizard.AddPage(section, false);
            wizard.AddPage(progress, true);

            Assert.Same(type, wizard.ActivePage);
            Assert.True(wizard.IsActivePageFirst);
            wizard.NextButton.PerformClick();
            Assert.Same(icons, wizard.ActivePage);

            icons.Valid = false;                       // a page that does not validate is not left
            wizard.NextButton.PerformClick();
            Assert.Same(icons, wizard.ActivePage);
            icons.Valid = true;
            wizard.NextButton.PerformClick();
            Assert.Same(tags, wizard.ActivePage);
            Assert.True(wizard.IsActivePageLast);      // the progress page is not a step
            wizard.BackButton.PerformClick();
            Assert.Same(icons, wizard.ActivePage);

            wizard.FinishButton.PerformClick();
            Assert.True(finished);
            Assert.Equal(new[] { "load type", "store type", "load icons", "store icons", "load tags", "store tags", "load icons", "store icons" }, log);

            Assert.True(wizard.SwitchToPage(progress));
            Assert.Same(progress, wizard.ActivePage);
            Assert.Equal(new[] { type, icons, tags, progress }, wizard.FlatListPages);
        }

        [Fact]
        public void StrCmpLogicalW_ComparesDigitRunsByValue()
        {
            var names = new List<string> { "Item10", "item2", "Item1", "Group 2", "Group 10" };
            names.Sort(WinShellApi.StrCmpLogicalW);
            Assert.Equal(new[] { "Group 2", "Group 10", "Item1", "item2", "Item10" }, names);
        }
    }
}
