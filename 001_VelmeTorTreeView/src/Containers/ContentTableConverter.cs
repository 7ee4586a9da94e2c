/*
 * Lets the Windows Forms designer write a ContentTable as a call to its parameterless constructor,
 * with properties assigned afterwards because the descriptor is marked incomplete. The constructor
 * path is taken only when the value really is a ContentTable; other values and target types are
 * handled by ExpandableObjectConverter.
 */
using System;

namespace VelmeTor.TreeView.Containers
{
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.Reflection;

    class ContentTableConverter: ExpandableObjectConverter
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
            if (value is ContentTable && destType == typeof(InstanceDescriptor))
            {
                ConstructorInfo constructor = typeof(ContentTable).GetConstructor(new Type[0]);
                return new InstanceDescriptor(constructor, null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
