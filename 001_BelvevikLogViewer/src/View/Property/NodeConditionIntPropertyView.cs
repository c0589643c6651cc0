/*
 * Edits an integer query condition held by a NodeCondition in a property grid. The condition type
 * is exposed as ConditionInt and cast by number to and from ConditionType. Value unboxes the
 * stored object as int.
 */
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeConditionIntPropertyView
	{
		private readonly NodeCondition _owner;

		internal NodeConditionIntPropertyView(NodeCondition owner)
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
			// The numeric cast keeps the value, so ConditionInt and ConditionType must agree
			// number for number.
			get => (ConditionInt)_owner.Condition.ConditionType;
			set => _owner.Condition.ConditionType = (ConditionType)value;
		}

		[LocalizedDisplayName("LP_Value")]
		public int Value 
		{
			// Unboxing needs an exact int; a boxed long or null throws InvalidCastException.
			get => (int)_owner.Condition.Value;
			set => _owner.Condition.Value = value;
		}
	}
}
