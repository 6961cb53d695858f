using System;

namespace MelvoDex.Utility
{
    /// <summary>
    /// One property-grid entry: a name and a value shown under a category, with a description.
    /// </summary>
    public class HwdxPropGridEx
    {
        // Kept only for ToString; the grid takes the value's own type.
        private string m_TypeName;

        /// <param name="typeName">the kind of value the entry holds, as the caller names it</param>
        public HwdxPropGridEx(string name, string value, string typeName, string category, string description)
        {
            Name = name;
            Value = value;
            m_TypeName = typeName;
            Category = category;
            Description = description;
            IsBrowsable = true;
        }

        public string Name { get; private set; }

        public string Value { get; set; }

        public string Category { get; private set; }

        public string Description { get; private set; }

        public bool IsBrowsable { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The UITypeEditor type the grid uses for this entry; null leaves the default editor.
        /// </summary>
        public Type EditorType { get; set; }

        public override string ToString()
        {
            return "Name = " + Name + ", Value = " + Value + ", Type = " + m_TypeName
                + ", Category = " + Category + ", Description = " + Description;
        }
    }
}
