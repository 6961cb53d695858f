/*
 * Holds a list of HwdxPropGridEx entries and describes itself through ICustomTypeDescriptor. A
 * caller using the attribute overload of GetProperties sees each entry as a property. Most other
 * members defer to TypeDescriptor with custom-descriptor lookup turned off, which returns the
 * class's ordinary metadata without calling back into this descriptor.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Design;

namespace MelvoDex.Utility
{
    public class HwdxProps : List<HwdxPropGridEx>, ICustomTypeDescriptor
    {
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // One HwdxPropDescriptor is built per entry, in list order. Attributes are added only
            // when they differ from the defaults: Browsable(false) for hidden entries,
            // ReadOnly(true) for read-only ones, and an Editor attribute when EditorType is set.
            PropertyDescriptorCollection PDC = new PropertyDescriptorCollection(null);
            foreach (HwdxPropGridEx Prop in this)
            {
                List<Attribute> Listattr = new List<Attribute>();//定义并初始化特性列表
                if (Prop.IsBrowsable == false)
                    Listattr.Add(new BrowsableAttribute(Prop.IsBrowsable));//添加浏览性特性

                if (Prop.IsReadOnly == true)
                    Listattr.Add(new ReadOnlyAttribute(Prop.IsReadOnly));//添加只读性特性

                if (Prop.EditorType != null)
                {
                    Listattr.Add(new EditorAttribute(Prop.EditorType, typeof(UITypeEditor)));//添加编辑器性特性
                }
                PDC.Add(new HwdxPropDescriptor(Prop, Listattr.ToArray()));//添加属性
            }
            return PDC;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Unlike the overload above, this returns the list type's own properties rather than
            // the entries.
            return TypeDescriptor.GetProperties(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Descriptors receive the list itself as the component that holds their values.
            return this;
        }

        //ToString的职责是显示信息
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < this.Count; i++)
            {
                // Each entry goes on its own line after its index, so two entries give a line
                // starting "[0]" and a line starting "[1]".
                strBuilder.Append("["+i+"]" + this[i].ToString() + Environment.NewLine);
            }
            return strBuilder.ToString();
        }
    }
}
