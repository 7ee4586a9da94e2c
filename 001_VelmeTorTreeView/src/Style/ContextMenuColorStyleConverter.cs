using System;
using System.ComponentModel;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the ContextMenuColorStyleConverter class.
    /// </summary>
    public class ContextMenuColorStyleConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Determines whether the converter can convert an object to the specified type.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext interface that provides a format context.</param>
        /// <param name="destType">A Type that represents the type to convert the value to.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Reporting InstanceDescriptor support lets the form designer's code serializer write
            // this style into generated code.
            if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// Converts the given object to another type.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext interface that provides a format context.</param>
        /// <param name="culture">A CultureInfo.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destType">The Type to convert the object to.</param>
        /// <returns>The converted object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                // Describes the style as a call to the public parameterless constructor. Because
                // isComplete is false, the serializer then writes each property that should be
                // serialized as a separate assignment, so that constructor must remain.
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(ContextMenuColorStyle).GetConstructor(Type.EmptyTypes), null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
