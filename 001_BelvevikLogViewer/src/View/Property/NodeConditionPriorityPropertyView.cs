/*
 * Edits a priority query condition held by a NodeCondition in a property grid. The comparison type
 * uses ConditionInt, cast by number to and from ConditionType. Value unboxes the stored object as
 * a LogPriority.
 */
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeConditionPriorityPropertyView
	{
		private readonly NodeCondition _owner;

		internal NodeConditionPriorityPropertyView(NodeCondition owner)
		{
			_owner = owner;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name => _owner.Text;

		[LocalizedDisplayName("LP_ValueType")]
		public LogEventValueType ValueType
		{
			get => _owner.Condition.ValueType;
			set => _owner.Condition.ValueType = value;
		}

		[LocalizedDisplayName("LP_Condition")]
		public ConditionInt Condition
		{
			// The cast keeps the number, so ConditionInt values must match ConditionType values of
			// the same number.
			get => (ConditionInt)_owner.Condition.ConditionType;
			set => _owner.Condition.ConditionType = (ConditionType)value;
		}
		
		[LocalizedDisplayName("LP_Value")]
		public LogPriority Value 
		{
			// Unboxing succeeds for a boxed LogPriority, or a boxed value of its underlying type,
			// and throws on null.
			get => (LogPriority)_owner.Condition.Value;
			set => _owner.Condition.Value = value;
		}
	}
}
