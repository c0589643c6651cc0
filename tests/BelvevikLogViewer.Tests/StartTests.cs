/*
 * Tests that the shared viewer opens with the model at the top of the sources tree, and that the
 * language menu switches menu text and resource strings to Russian and back.
 */
using System;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Properties;
using Belvevik.LogViewer.View.Node;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    [Collection("Viewer")]
    public class StartTests
    {
        private readonly ViewerFixture _viewer;

        public StartTests(ViewerFixture viewer) => _viewer = viewer;

        [Fact]
        public void MainFormOpensWithTheModelInTheSourcesTree()
        {
            Assert.True(_viewer.Ui(() => _viewer.Form.Visible));
            // CreateModel called again returns the form the fixture already started.
            Assert.Same(_viewer.Form, Helper.CreateModel());
            var tree = ViewerFixture.Field<TreeView>(_viewer.Form.LogsView, "_tree");
            Assert.Same(Helper.LogModel, _viewer.Ui(() => ((NodeLog)tree.Nodes[0].Tag).Log));
            Assert.Equal("&File", _viewer.Ui(() => _viewer.Form.MainMenuStrip.Items[0].Text));
        }

        [Fact]
        public void LanguageSwitchesToRussianAndBack()
        {
            // Runs a private menu handler on the UI thread with a null sender, as a click would.
            void Click(string handler) => _viewer.Ui(() => ViewerFixture.Call(_viewer.Form, handler, null, EventArgs.Empty));

            Click("MenuRussian_Click");
            Assert.Equal(("&Файл", "Источники"), _viewer.Ui(() => (_viewer.Form.MainMenuStrip.Items[0].Text, Resources.LP_Sources)));
            // Switching back leaves the shared form in English for the other tests.
            Click("MenuEnglish_Click");
            Assert.Equal(("&File", "Sources"), _viewer.Ui(() => (_viewer.Form.MainMenuStrip.Items[0].Text, Resources.LP_Sources)));
        }
    }
}
