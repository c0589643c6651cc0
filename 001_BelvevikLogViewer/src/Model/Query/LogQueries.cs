/*
 * Top-level list of queries under one display name. It loads and saves the queries as XML, adds,
 * removes and reorders them, and keeps query ids and the static LogQuery.LogQueriesCount in step
 * when queries go away.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Properties;

namespace Belvevik.LogViewer.Model.Query
{
    public sealed class LogQueries : LogDisposable, IXmlSerializable
    {
        private string _name;

        public readonly List<LogQuery> Queries = new List<LogQuery>();
        public const string PropertyQueries = nameof(Queries);

        public LogQueries(LogEntity owner) : base(owner)
        {
        }

        public string Name
        {
            // A blank name is stored as null and shown as the resource default.
            get => string.IsNullOrWhiteSpace(_name) ? Resources.LP_Queries : _name;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = null;
                }
                if (value == _name) { return; }
                var old = _name;
                _name = value;
                NotifyPropertyChange(nameof(Name), PropertyChangeAction.Change, old);
            }
        }

        #region IXmlSerializable
        public void ReadXml(XmlReader reader)
        {
            // Any existing queries are disposed and cleared before reading, so loading replaces
            // them rather than merging, and their numbers are given back to the shared counter.
            LogQuery.LogQueriesCount -= Queries.Count;
            Dispose();
            Name = reader.GetAttribute(Resources.XmlAttributeName);
            Queries.ReadXml(reader, () => new LogQuery(this));
        }

        public void WriteXml(XmlWriter writer)
        {
            // The stored name is written instead of the fallback, so a default name stays default
            // after reloading.
            writer.WriteAttributeString(Resources.XmlAttributeName, _name);
            Queries.WriteXml(writer);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }
        #endregion

        public LogQuery AddQuery(int index = -1, LogQuery src = null)
        {
            var q = new LogQuery(this);
            if (src != null)
            {
                // Only the name is copied from src, not its conditions.
                q.Name = src.Name;
            }
            if (index < 0)
            {
                index = Queries.Count;
            }
            Queries.Insert(index, q);
            NotifyPropertyChange(nameof(Queries), PropertyChangeAction.AddNew, q);
            return q;
        }

        public void UpdateTextColumns()
        {
            // Forwards to each query in list order.
            Queries.ForEach(query => query.UpdateTextColumns());
        }

        public void RemoveQuery(LogQuery removeQuery)
        {
            var index = Queries.IndexOf(removeQuery);
            if (index < 0)
            {
                return;
            }
            removeQuery.Dispose();
            Queries.RemoveAt(index);
            // The ids of later queries drop by one to close the gap; with ids 1, 2 and 3, removing
            // 2 leaves 1 and 2.
            Queries.Where(query => query.Id > removeQuery.Id).ToList().ForEach(query => query.Id--);
            LogQuery.LogQueriesCount--;
        }

        public override void Dispose()
        {
            // With no queries this returns at once, without the remove notification or the base
            // Dispose.
            if (Queries.Count == 0)
            {
                return;
            }
            foreach (var q in Queries)
            {
                q.Dispose();
            }
            Queries.Clear();
            NotifyPropertyChange(nameof(Queries), PropertyChangeAction.Remove, null);
            base.Dispose();
        }

        public void UpdateEvents()
        {
            // Each query refreshes its own events, in list order.
            foreach (var q in Queries)
            {
                q.UpdateEvents();
            }
        }

        internal void MoveQuery(int from, int to)
        {
            // to is taken after removal; no notification is raised and ids stay as they were.
            var q = Queries[from];
            Queries.RemoveAt(from);
            Queries.Insert(to, q);
        }
    }
}
