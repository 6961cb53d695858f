/*
 * Presents one HwdxPropGridEx as a string property in a property grid. Name, category, description
 * and read-only state come from the entry, and reads and writes go to the entry's Value. The
 * component argument the grid passes in is ignored.
 */
using System;
using System.ComponentModel;

namespace MelvoDex.Utility
{
    /// <summary>
    /// Shows one HwdxPropGridEx in a property grid; the value is read from and written to the
    /// entry itself, whatever component the grid passes in.
    /// </summary>
    public class HwdxPropDescriptor : PropertyDescriptor
    {
        private HwdxPropGridEx m_Prop;

        public HwdxPropDescriptor(HwdxPropGridEx prop, Attribute[] attrs)
            : base(prop.Name, attrs)
        {
            m_Prop = prop;
        }

        public override string DisplayName
        {
            get { return m_Prop.Name; }
        }

        public override string Category
        {
            get { return m_Prop.Category; }
        }

        public override string Description
        {
            get { return m_Prop.Description; }
        }

        public override Type ComponentType
        {
            get { return typeof(HwdxPropGridEx); }
        }

        public override bool IsReadOnly
        {
            get { return m_Prop.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Values can't be reset and are never marked for serialization, so the grid offers no
        /// reset and shows no value as changed from a default.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return m_Prop.Value;
        }

        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException for a value that isn't a string. After the write,
        /// ValueChanged handlers are raised for the given component.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            m_Prop.Value = (string)value;
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
