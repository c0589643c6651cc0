using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Belvevik.LogViewer;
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

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
