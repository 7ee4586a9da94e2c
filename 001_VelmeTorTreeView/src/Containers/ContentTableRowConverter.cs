/*
 * Lets the Windows Forms designer write a row as a call to ContentTableRow's parameterless
 * constructor; the descriptor is marked incomplete, so the serializer follows it with assignments
 * for properties that differ from their defaults. Other conversions go to
 * ExpandableObjectConverter, which makes the row expandable in the property grid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace VelmeTor.TreeView.Containers
{
    class ContentTableRowConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                ConstructorInfo constructor = typeof(ContentTableRow).GetConstructor(new Type[0]);
                return new InstanceDescriptor(constructor, null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
