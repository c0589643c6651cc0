using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.View;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    [CollectionDefinition("Viewer", DisableParallelization = true)]
    public class ViewerCollection : ICollectionFixture<ViewerFixture>
    {
    }

    /// <summary>
    /// Starts the viewer once, as Program does, on its own UI thread; tests run their steps on it.
    /// </summary>
    public sealed class ViewerFixture
    {
        public readonly MainForm Form;

        public ViewerFixture()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Belvevik.LogViewer.Properties.Settings.Default.Reset();
            MainForm form = null;
            var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                form = (MainForm)Helper.CreateModel();
                form.Shown += (_, _) => shown.Set();
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(60)), "the main window did not open");
            Form = form;
        }

        public T Ui<T>(Func<T> func) => (T)Form.Invoke(func);

        public void Ui(Action action) => Form.Invoke(action);

        /// <summary>
        /// Waits until the condition, read on the UI thread, holds and the progress view is idle.
        /// </summary>
        public void WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(60);
            while (!Ui(() => condition() && !Form.Progress.Visible))
            {
                Assert.True(DateTime.Now < until, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The sources tree node reached through the captions of its path from the top.
        /// </summary>
        public TreeNode Node(params string[] path) => Ui(() =>
        {
            var nodes = Field<TreeView>(Form.LogsView, "_tree").Nodes;
            TreeNode node = null;
            foreach (var text in path)
                nodes = (node = nodes.Cast<TreeNode>().First(n => n.NodeLog().Text == text)).Nodes;
            return node;
        });

        /// <summary>
        /// Sets up folders of logs as PLCs, with the files that the contents name, and checks
        /// them into the root book; the PLCs of earlier tests are unchecked and removed first, as
        /// the sources tree removes them.
        /// </summary>
        public string[] AddPlcs(params (string File, object Content)[][] plcs)
        {
            Ui(() => Node("Sources").NodeLog().Checked = false);
            Ui(() => Helper.LogModel.Plcs.ToList().ForEach(plc => Helper.LogModel.RemovePlc(plc)));
            var dirs = plcs.Select(files =>
            {
                var dir = Path.Combine(Path.GetTempPath(), "plc" + Guid.NewGuid().ToString("N").Substring(0, 8));
                Directory.CreateDirectory(dir);
                foreach (var (file, content) in files)
                    File.WriteAllBytes(Path.Combine(dir, file), content as byte[] ?? Encoding.ASCII.GetBytes((string)content));
                return dir;
            }).ToArray();
            Ui(() => { foreach (var dir in dirs) Helper.LogModel.AddPlc(dir, -1); });
            Ui(() => Node("Sources").NodeLog().Checked = true);
            Ui(() => Node("Books").NodeLog().Checked = true);
            return dirs;
        }

        public LogEvent[] Events(int count)
        {
            WaitFor(() => Helper.LogModel.Events.Events?.Length == count
                && Helper.LogModel.Events.Events.All(e => Helper.LogModel.Plcs.Contains(e.File.Plc)));
            return Helper.LogModel.Events.Events;
        }

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
