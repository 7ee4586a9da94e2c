/*
 * Lets the Windows Forms designer serialize a ContentTableCell as a call to its parameterless
 * constructor. Passing false for isComplete tells the serializer to also write the cell's
 * properties; other target types fall back to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace VelmeTor.TreeView.Containers
{
	internal class ContentTableCellConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			return (destType == typeof(InstanceDescriptor)) || base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
			{
				return new InstanceDescriptor(typeof(ContentTableCell).GetConstructor(new Type[0]), null, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
