/*
 * Lets the Windows Forms designer write a column as a call to ContentTableColumn's parameterless
 * constructor. The null argument list and false completeness flag tell the serializer to emit
 * property assignments after the constructor call. Every other conversion goes to
 * ExpandableObjectConverter, which shows the column as an expandable node in the property grid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace VelmeTor.TreeView.Containers
{
    class ContentTableColumnConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                ConstructorInfo constructor = typeof(ContentTableColumn).GetConstructor(new System.Type[0]);
                return new InstanceDescriptor(constructor, null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
