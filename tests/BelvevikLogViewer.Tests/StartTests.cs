using System.Windows.Forms;
using Belvevik.LogViewer;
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
            Assert.Same(_viewer.Form, Helper.CreateModel());
            var tree = ViewerFixture.Field<TreeView>(_viewer.Form.LogsView, "_tree");
            Assert.Same(Helper.LogModel, _viewer.Ui(() => ((NodeLog)tree.Nodes[0].Tag).Log));
            Assert.Equal("&File", _viewer.Ui(() => _viewer.Form.MainMenuStrip.Items[0].Text));
        }
    }
}
