/*
 * Edits a date query condition held by a NodeCondition in a property grid. The condition type is
 * shown through ConditionInt, cast numerically to and from ConditionType. Value unboxes the stored
 * object as a DateTime, and DateConverter formats it in the grid.
 */
using System;
using System.ComponentModel;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Converter;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeConditionDatePropertyView
	{
		private readonly NodeCondition _owner;

		internal NodeConditionDatePropertyView(NodeCondition owner)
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
			// The casts keep the enum's number, so ConditionInt members must line up with
			// ConditionType values of the same number.
			get => (ConditionInt)_owner.Condition.ConditionType;
			set => _owner.Condition.ConditionType = (ConditionType)value;
		}

		[LocalizedDisplayName("LP_Value")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime Value 
		{
			// Unboxing throws InvalidCastException unless the stored object is a DateTime.
			get => (DateTime)_owner.Condition.Value;
			set => _owner.Condition.Value = value;
		}
	}
}
