/*
 * Edits a text query condition held by a NodeCondition in a property grid. Unlike the other
 * condition views, it exposes the full ConditionType enum with no cast. Value is read through
 * ToString and always written back as a string.
 */
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeConditionStringPropertyView
	{
		private readonly NodeCondition _owner;

		internal NodeConditionStringPropertyView(NodeCondition owner)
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
		public ConditionType Condition 
		{
			// The full enum is shown here, so every condition type can be picked for text.
			get => _owner.Condition.ConditionType;
			set => _owner.Condition.ConditionType = value;
		}

		[LocalizedDisplayName("LP_Value")]
		public string Value
		{
			// Whatever object is stored is read back as its ToString text; a null Value throws
			// NullReferenceException.
			get => _owner.Condition.Value.ToString();
			set => _owner.Condition.Value = value;
		}
	}
}
