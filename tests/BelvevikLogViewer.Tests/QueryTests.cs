/*
 * Tests queries of the viewer against events from generated StdLogger files: a nested query
 * filtered into its tab, a condition added while filtering runs, and every value type and
 * comparison the condition editor offers. StdLog produces the file text. Add appends a child to a
 * query or condition and sets its type, comparison and value, so chained Add calls build the
 * nested levels. Each test adds its own PLCs beside those of earlier tests through the shared
 * ViewerFixture, so expectations are limited to the events of those PLCs.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Belvevik.LogViewer;
using Belvevik.LogViewer.Model;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    /// <summary>
    /// The Viewer collection shares one fixture and its UI thread with the other test classes and
    /// runs them one after another.
    /// </summary>
    [Collection("Viewer")]
    public class QueryTests
    {
        private readonly ViewerFixture _viewer;

        public QueryTests(ViewerFixture viewer) => _viewer = viewer;

        /// <summary>
        /// Event i of a StdLogger file comes i seconds after 10:00, with priority E, W, I in turn,
        /// state i % 10, error i % 20 and the text "event i".
        /// </summary>
        private static string StdLog(int count) => string.Concat(Enumerable.Range(0, count).Select(i =>
            $"14.12.2026 10:{i / 60:00}:{i % 60:00}.000 [{"EWI"[i % 3]}] Cmp=Task, C={i % 10}, E={i % 20} M=\"event {i}\"\n"));

        /// <summary>
        /// AddCondition takes no arguments and appends, so the new child is the last entry of
        /// Conditions; returning it lets the caller hang further children under it.
        /// </summary>
        internal static LogCondition Add(LogConditions owner, LogEventValueType type, ConditionType condition, object value)
        {
            owner.AddCondition();
            var added = owner.Conditions[owner.Conditions.Count - 1];
            added.ValueType = type;
            added.ConditionType = condition;
            added.Value = value;
            return added;
        }

        [Fact]
        public void CheckedQueryShowsTheEventsItsConditionsMatchInItsTab()
        {
            // With 150 events at one per second, the last one is at 10:02:29 in the file.
            _viewer.AddPlcs(new (string, object)[] { ("StdLogger.log", StdLog(150)) });
            var plc = _viewer.Events(150)[0].File.Plc;
            var start = new DateTime(2026, 12, 14, 11, 0, 0);
            // The one-hour PLC offset moves event 0 from 10:00 to 11:00 in DateWithOffset, while
            // OriginalDate keeps the time written in the file.
            _viewer.Ui(() => plc.Offset = new TimeOffset { Value = TimeSpan.FromHours(1) });
            Assert.Equal(start, _viewer.Events(150)[0].DateWithOffset);
            _viewer.Ui(() => Helper.LogModel.BasePoint = start);

            // Levels: the PLC, then OR'ed conditions, each AND'ed with the OR of its own children.
            var (query, moved) = _viewer.Ui(() =>
            {
                var created = Helper.LogModel.Queries.AddQuery();
                var ownPlc = Add(created, LogEventValueType.PlcName, ConditionType.Equal, plc.Name);
                var errors = Add(ownPlc, LogEventValueType.Priority, ConditionType.Equal, LogPriority.Error);
                Add(errors, LogEventValueType.Error, ConditionType.Less, 10);
                Add(errors, LogEventValueType.State, ConditionType.Equal, "7");
                var late = Add(ownPlc, LogEventValueType.Date, ConditionType.NotLess, start.AddMinutes(2));
                var ordered = Add(late, LogEventValueType.ViolationOrder, ConditionType.Equal, false);
                Add(ordered, LogEventValueType.RefTime, ConditionType.Less, TimeSpan.FromSeconds(125));
                Add(ordered, LogEventValueType.Text, ConditionType.Contains, "14");
                Add(ownPlc, LogEventValueType.OriginalDate, ConditionType.Less, start.AddHours(-1).AddSeconds(3));
                return (created, late);
            });
            // The query just added is the last node under Queries, and checking it asks for its
            // tab.
            _viewer.Ui(() => _viewer.Node("Queries").Nodes.Cast<TreeNode>().Last().NodeLog().Checked = true);

            LogEvent[] Tab() => _viewer.Tab(query)?.Values;
            // Waits until the query is no longer dirty and has a tab, with the model idle as
            // WaitFor requires.
            _viewer.WaitFor(() => !query.IsDirty && Tab() != null);
            // Each OR'ed branch of the expected set: E events (i % 3 == 0) with error below 10 or
            // state 7, e.g. 27 (error 7) and 57 (state 7) but not 33; events from 11:02 on (i >=
            // 120) that are under 125 s or contain "14", i.e. 120 to 124 and 140 to 149; and
            // original time before 10:00:03, i.e. i < 3.
            var expected = Enumerable.Range(0, 150)
                .Where(i => i % 3 == 0 && (i % 20 < 10 || i % 10 == 7) || i >= 120 && (i < 125 || i >= 140) || i < 3);
            Assert.Equal(expected.Select(i => $"event {i}"), _viewer.Ui(Tab).Select(e => e.Text));

            // An update that reaches the node after the query was filtered leaves it checked; a
            // condition moved out of it into another query makes it dirty.
            var node = _viewer.Ui(() => ViewerFixture.Find(_viewer.Node("Queries"), query).NodeLog());
            // Calls the node's private handler as an UpdateEvents change would arrive, after
            // filtering has finished.
            _viewer.Ui(() => ViewerFixture.Call(node, "OnPropertyChange", query, new PropertyChangeEventArgs("UpdateEvents", PropertyChangeAction.Change, null)));
            Assert.True(_viewer.Ui(() => node.Checked));
            _viewer.Ui(() =>
            {
                var other = Helper.LogModel.Queries.AddQuery();
                // Moving the date branch under the other query removes it from this query's
                // conditions.
                ViewerFixture.Find(node.Node, moved).NodeLog().MoveTo(ViewerFixture.Find(_viewer.Node("Queries"), other).NodeLog(), 0);
            });
            Assert.True(_viewer.Ui(() => query.IsDirty));
        }

        [Fact]
        public void AConditionAddedWhileTheQueryFiltersIsFilteredToo()
        {
            _viewer.AddPlcs(new (string, object)[] { ("StdLogger.log", StdLog(3)) });
            var events = _viewer.Events(3);
            // GetQuery gives the query that owns the condition, so the second condition is added
            // to the query itself as a sibling, OR'ed with the first.
            var query = _viewer.Ui(() => Add(Helper.LogModel.Queries.AddQuery(), LogEventValueType.Text, ConditionType.EndWith, "event 1").GetQuery());

            Task filtering;
            // The filter stops at the progress view, which this lock holds, with the conditions
            // it started from; then a second condition is added.
            lock (_viewer.Form.Progress)
            {
                filtering = Task.Run(query.Filtering);
                // Waits until the run has set a result, then gives it time to reach the progress
                // view, where it blocks while this lock is held.
                SpinWait.SpinUntil(() => query.Result.Events != null);
                Thread.Sleep(300);
                _viewer.Ui(() => Add(query, LogEventValueType.Text, ConditionType.EndWith, "event 2"));
            }
            // The first run ends once the lock is released; a second Filtering call is awaited
            // before the result is read.
            filtering.Wait();
            query.Filtering().Wait();
            // Where(events.Contains) drops events of PLCs from earlier tests; EndWith "event 1"
            // matches only event 1 of these three, and event 2 comes from the added condition.
            Assert.Equal(new[] { "event 1", "event 2" }, query.Result.Events.Where(events.Contains).Select(e => e.Text));
        }

        [Fact]
        public void EveryConditionTheEditorOffersFiltersAndTextTypesCompareTheirShownText()
        {
            // Nine events: three StdLogger lines, the one Messages line and the five safety
            // records of MakeLog.
            _viewer.AddPlcs(new (string, object)[]
            {
                ("StdLogger.log", StdLog(3)), ("Messages.log", "14.12.2026 09:00:00.000 [E] boot\n"),
                ("safety.bin", SafetyLogTests.MakeLog().ToArray()),
            });
            var events = _viewer.Events(9);
            // Filters only this test's nine events and returns their texts.
            string[] Matches(LogCondition condition) => condition.FilteringAsync(events).Result.Select(e => e.Text).ToArray();

            var offered = _viewer.Ui(() =>
            {
                var condition = Add(Helper.LogModel.Queries.AddQuery(), LogEventValueType.Text, ConditionType.Contains, "1");
                // Every value type is tried with every comparison and the results are discarded,
                // so this part only requires that no pair throws; a string value is reset to "1"
                // each time, a value of any other type is kept.
                foreach (LogEventValueType type in Enum.GetValues(typeof(LogEventValueType)))
                    foreach (ConditionType conditionType in Enum.GetValues(typeof(ConditionType)))
                    {
                        condition.ValueType = type;
                        condition.ConditionType = conditionType;
                        condition.Value = condition.Value is string ? "1" : condition.Value;
                        Matches(condition);
                    }
                return condition;
            });

            // Each Add makes a child of the condition the loop left; State compared as text, Equal
            // "1" gives only event 1, and Less "1" gives event 0 and the Messages line "boot".
            Assert.Equal(new[] { "event 1" }, _viewer.Ui(() => Matches(Add(offered, LogEventValueType.State, ConditionType.Equal, "1"))));
            Assert.Equal(new[] { "boot", "event 0" }, _viewer.Ui(() => Matches(Add(offered, LogEventValueType.State, ConditionType.Less, "1"))));
            // Two, as many as MakeLog's records written with log type 16.
            Assert.Equal(2, _viewer.Ui(() => Matches(Add(offered, LogEventValueType.SafetyEventCode, ConditionType.Equal, "0x0010"))).Length);
            Assert.Single(_viewer.Ui(() => Matches(Add(offered, LogEventValueType.SafetyRawData, ConditionType.Greater, "00030302"))));
        }
    }
}
