/*
 * Lets the Windows Forms designer turn a ListControlItem into generated code, while leaving every
 * other conversion to the expandable base converter used by the property grid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace VelmeTor.TreeView.Controls
{
    using VelmeTor.TreeView.Tree;
    using VelmeTor.TreeView.Controls;
    public class ListControlItemConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return ((destType == typeof(InstanceDescriptor)) || base.CanConvertTo(context, destType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                // With isComplete false, the designer emits a parameterless constructor call and
                // then serializes the item's properties separately.
                return new InstanceDescriptor(typeof(ListControlItem).GetConstructor(new Type[0]), null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
