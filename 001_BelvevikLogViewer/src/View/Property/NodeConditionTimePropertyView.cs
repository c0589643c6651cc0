/*
 * Edits a time-of-day or duration query condition held by a NodeCondition in a property grid. The
 * comparison type uses ConditionInt, cast by number to and from ConditionType. Value unboxes the
 * stored object as a TimeSpan, which the framework's TimeSpanConverter parses and formats.
 */
using System;
using System.ComponentModel;
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.View.Node;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeConditionTimePropertyView
	{
		private readonly NodeCondition _owner;

		internal NodeConditionTimePropertyView(NodeCondition owner)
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
			// The cast keeps the number, so ConditionInt members must share values with
			// ConditionType.
			get => (ConditionInt)_owner.Condition.ConditionType;
			set => _owner.Condition.ConditionType = (ConditionType)value;
		}

		[LocalizedDisplayName("LP_Value")]
		[TypeConverter(typeof(TimeSpanConverter))]
		public TimeSpan Value 
		{
			// Unboxing throws InvalidCastException unless the stored object is a TimeSpan.
			get => (TimeSpan)_owner.Condition.Value;
			set => _owner.Condition.Value = value;
		}
	}
}
