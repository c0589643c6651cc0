using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Model;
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
        private LogPlc[] _plcs;

        public ViewerFixture()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Each run starts as on a new machine, without the sources an earlier run saved.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "settings" + Guid.NewGuid().ToString("N"))).FullName);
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
        /// Waits until the condition, read on the UI thread, holds and the model has no files
        /// waiting and no progress shown.
        /// </summary>
        public void WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(60);
            // The model's work ends a little after its progress view closes.
            for (var held = 0; held < 2; held = Ui(() => condition() && !Form.Progress.Visible
                     && Field<List<LogFile>[]>(Helper.LogModel, "_changedFiles").All(files => files == null)) ? held + 1 : 0)
            {
                Assert.True(DateTime.Now < until, "timed out");
                Thread.Sleep(300);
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
        /// The node, or the first node under it, that shows the log; null where none does.
        /// </summary>
        public static TreeNode Find(TreeNode node, object log) => node.NodeLog().Log == log ? node
            : node.Nodes.Cast<TreeNode>().Select(child => Find(child, log)).FirstOrDefault(found => found != null);

        /// <summary>
        /// Sets up folders of logs as PLCs, with the files that the contents name, and checks
        /// them into the root book beside the PLCs of earlier tests.
        /// </summary>
        public void AddPlcs(params (string File, object Content)[][] plcs)
        {
            WaitFor(() => true);
            var dirs = plcs.Select(files =>
            {
                var dir = Path.Combine(Path.GetTempPath(), "plc" + Guid.NewGuid().ToString("N").Substring(0, 8));
                Directory.CreateDirectory(dir);
                foreach (var (file, content) in files)
                    File.WriteAllBytes(Path.Combine(dir, file), content as byte[] ?? Encoding.ASCII.GetBytes((string)content));
                return dir;
            }).ToArray();
            Ui(() => { foreach (var dir in dirs) Helper.LogModel.AddPlc(dir, -1); });
            _plcs = Ui(() => Helper.LogModel.Plcs.Where(plc => dirs.Contains(plc.LogPath.FullPath.TrimEnd('/'))).ToArray());
            Ui(() => Node("Sources").NodeLog().Checked = true);
            // The progress view disables the tree while the model works, so the next check waits
            // for the model as a user would.
            WaitFor(() => true);
            Ui(() => Node("Books").NodeLog().Checked = true);
        }

        public LogEvent[] Events(int count)
        {
            // The field is read, as the getter would index the events again beside the model's task.
            LogEvent[] Indexed() => Field<LogEventsDescription>(Helper.LogModel, "_indexedEvents").Events;
            LogEvent[] Current() => Indexed()?.Where(e => _plcs.Contains(e.File.Plc)).ToArray();
            WaitFor(() => Current()?.Length == count);
            return Current();
        }

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        /// <summary>
        /// Calls a handler or other private method of the owner, as its event would.
        /// </summary>
        public static void Call(object owner, string name, params object[] args) =>
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).Invoke(owner, args);

        /// <summary>
        /// The grid of the query's tab in the events view, or null while it has none.
        /// </summary>
        public EventsGrid Tab(Belvevik.LogViewer.Model.Query.LogQuery query) => Field<TabControl>(Form.EventsView, "_tab").TabPages
            .Cast<TabPage>().Where(page => page.Tag == query).Select(page => (EventsGrid)page.Controls[0]).FirstOrDefault();
    }
}
