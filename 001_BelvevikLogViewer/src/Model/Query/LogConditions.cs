/*
 * Base for condition containers: it keeps an ordered list of child conditions and edits that list
 * so the tree stays acyclic and the owning query recomputes after each add, remove or move.
 */
using System.Collections.Generic;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Event;

namespace Belvevik.LogViewer.Model.Query
{
    public class LogConditions : LogDisposable
    {
        internal readonly List<LogCondition> Conditions = new List<LogCondition>();

        protected LogConditions(LogEntity owner) : base(owner)
        {
        }

        public int IndexCondition(LogCondition condition)
        {
            return Conditions.IndexOf(condition);
        }

        public LogQuery GetQuery()
        {
            // Walks up the owner chain to the nearest LogQuery; an owner that is neither a
            // LogQuery nor a LogConditions makes the cast throw.
            return this as LogQuery ?? Owner as LogQuery ?? ((LogConditions) Owner).GetQuery();
        }

        public void AddCondition(int index = -1, LogCondition sourceCondition = null)
        {
            var cond = new LogCondition(this);
            if (sourceCondition != null)
            {
                // The value type is copied first because it can reset the operand and narrow the
                // allowed conditions. Children of the source are not copied.
                cond.ValueType = sourceCondition.ValueType;
                cond.ConditionType = sourceCondition.ConditionType;
                cond.Value = sourceCondition.Value;
            }
            if (index < 0)
            {
                index = Conditions.Count;
            }
            Conditions.Insert(index, cond);

            GetQuery().UpdateCondition();
            NotifyPropertyChange(nameof(Conditions), PropertyChangeAction.AddNew, cond);
        }

        public void RemoveCondition(LogCondition removeCondition)
        {
            var index = Conditions.IndexOf(removeCondition);
            if (index >= 0)
            {
                Conditions.RemoveAt(index);
            }
            GetQuery().UpdateCondition();
            removeCondition.Dispose();
        }

        private bool _containsCondition(LogEntity condition)
        {
            // True when this container is an ancestor of condition.
            return condition.Owner is LogConditions cond && (cond == this || _containsCondition(cond));
        }

        public void MoveCondition(LogCondition moveCondition, int to)
        {
            // Refuses to move a condition into itself or into one of its own descendants, either
            // of which would form a cycle.
            if (moveCondition == this || moveCondition._containsCondition(this))
            {
                return;
            }
            var owner = (LogConditions)moveCondition.Owner;
            var from = owner.IndexCondition(moveCondition);
            if (from >= 0)
            {
                owner.Conditions.RemoveAt(from);
            }
            // to is an index after removal: moving the first of three siblings to index 2 puts it
            // last.
            Conditions.Insert(to, moveCondition);
            moveCondition.Owner = this;
            GetQuery().UpdateCondition();
            // A condition taken from another query changes that query's result too.
            if (owner.GetQuery() != GetQuery())
                owner.GetQuery().UpdateCondition();
        }

        public override void Dispose()
        {
            // Disposal recurses through the child conditions.
            foreach (var condition in Conditions)
            {
                condition.Dispose();
            }
            Conditions.Clear();
            base.Dispose();
        }
    }
}
