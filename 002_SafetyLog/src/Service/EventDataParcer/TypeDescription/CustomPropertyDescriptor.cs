/*
 * Property descriptor that stands for one held object rather than a property of the component.
 * GetValue returns that object whatever component is passed, and ComponentType and PropertyType
 * both report the object's runtime type. ExpandedConverter creates one per list item, named by the
 * item's 1-based position.
 */
using System;
using System.ComponentModel;

namespace SafetyLog.Service.EventDataParcer.TypeDescription
{
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        private object _obj;

        public CustomPropertyDescriptor(object obj, string displayName) : base(displayName, null)
        {
            _obj = obj;
        }

        public override Type ComponentType => _obj.GetType();

        public override bool IsReadOnly => true;

        public override Type PropertyType => _obj.GetType();

        public override bool CanResetValue(object component) => false;

        public override object GetValue(object component) => _obj;

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value) => _obj = value;

        public override bool ShouldSerializeValue(object component) => false;
    }
}
