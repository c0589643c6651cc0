/*
 * Edits a boolean query condition held by a NodeCondition in a property grid. The condition type
 * is shown as ConditionBool and cast to and from the shared ConditionType enum. Value unboxes the
 * stored object as bool.
 */
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeConditionBoolPropertyView
	{
		private readonly NodeCondition _owner;

		internal NodeConditionBoolPropertyView(NodeCondition owner)
		{
			_owner = owner;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name => _owner.Text;

		[LocalizedDisplayName("LP_ValueType")]
		public LogEventValueType ValueType
		{
			// ValueType is written straight to the condition; the stored Value is left as it is.
			get => _owner.Condition.ValueType;
			set => _owner.Condition.ValueType = value;
		}

		[LocalizedDisplayName("LP_Condition")]
		public ConditionBool Condition
		{
			// The enum casts keep the number, so each ConditionBool member must share its value
			// with the matching ConditionType; any other number shows as a bare integer.
			get => (ConditionBool)_owner.Condition.ConditionType;
			set => _owner.Condition.ConditionType = (ConditionType)value;
		}

		[LocalizedDisplayName("LP_Value")]
		public bool Value
		{
			// An unboxing cast: it throws InvalidCastException when the stored object is null or
			// not a bool.
			get => (bool)_owner.Condition.Value;
			set => _owner.Condition.Value = value;
		}
	}
}
