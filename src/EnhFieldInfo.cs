/*
 * Wraps a FieldInfo to give the field a second, lower-case name in LName. Every FieldInfo member,
 * Name, GetValue and SetValue among them, forwards to the wrapped Source field, so reads and
 * writes through the wrapper reach the real field.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// An attribute field under another lower-case name: values go to and come from the Source field.
    /// </summary>
    public class EnhFieldInfo : FieldInfo
    {
        public EnhFieldInfo(FieldInfo source, string lName)
        {
            Source = source;
            LName = lName;
        }

        /// <summary>
        /// LName defaults to the field's name lowered by ToLower with the current culture, so
        /// "IDProduct" becomes "idproduct".
        /// </summary>
        public EnhFieldInfo(FieldInfo source)
            : this(source, source.Name.ToLower())
        {
        }

        public FieldInfo Source { get; private set; }
        public string LName { get; private set; }

        public override FieldAttributes Attributes { get { return Source.Attributes; } }
        public override RuntimeFieldHandle FieldHandle { get { return Source.FieldHandle; } }
        public override Type FieldType { get { return Source.FieldType; } }
        public override Type DeclaringType { get { return Source.DeclaringType; } }
        /// <summary>
        /// Name stays the source field's own name; only LName holds the lowered one.
        /// </summary>
        public override string Name { get { return Source.Name; } }
        public override Type ReflectedType { get { return Source.ReflectedType; } }
        public override object[] GetCustomAttributes(bool inherit) { return Source.GetCustomAttributes(inherit); }
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) { return Source.GetCustomAttributes(attributeType, inherit); }
        public override bool IsDefined(Type attributeType, bool inherit) { return Source.IsDefined(attributeType, inherit); }
        /// <summary>
        /// Reads return the source field's value for the given object.
        /// </summary>
        public override object GetValue(object obj) { return Source.GetValue(obj); }
        /// <summary>
        /// Writes go to the source field with the same binding flags, binder and culture.
        /// </summary>
        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, CultureInfo culture) { Source.SetValue(obj, value, invokeAttr, binder, culture); }
    }
}
