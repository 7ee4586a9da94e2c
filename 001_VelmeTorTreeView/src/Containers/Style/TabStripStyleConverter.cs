/*
 * Lets the designer serialize a TabStripStyle as a call to its parameterless constructor, while
 * keeping the expandable property grid that ExpandableObjectConverter gives.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace VelmeTor.TreeView.Containers.Style
{
    public class TabStripStyleConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                ConstructorInfo ci = typeof(TabStripStyle).GetConstructor(new System.Type[0]);
                // The descriptor passes no arguments and is marked incomplete, so the serializer
                // still writes the changed properties after it constructs the object.
                return new InstanceDescriptor(ci, null, false);
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
