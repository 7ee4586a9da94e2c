using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Resources;


namespace VelmeTor.TreeView.Controls
{
    /// <summary>
	/// Provides a type converter to convert toolstrip separator objects to and from various other representations.
	/// </summary>
	public class ToolSeparatorConverter : ExpandableObjectConverter
    {
        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
		/// Returns whether this converter can convert the object to the specified type
		/// </summary>
		/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context</param>
        /// <param name="destType">A <see cref="System.Type"></see> that represents the type you want to convert to</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Reporting InstanceDescriptor support lets the form designer serialize separators as
            // constructor calls in generated code.
            if (destType == typeof(InstanceDescriptor)) return true;
            return base.CanConvertTo(context, destType);
        }

        /// <summary>
		/// Converts the given value object to the specified type, using the arguments.
		/// </summary>
		/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="culture">The <see cref="System.Globalization.CultureInfo"></see> to use as the current culture.</param>
        /// <param name="value">The <see cref="System.Object"></see> to convert.</param>
        /// <param name="destType">The <see cref="System.Type"></see> to convert the value parameter to.</param>
		/// <returns>An <see cref="System.Object"></see> that represents the converted value</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                // Incomplete descriptor for the parameterless constructor: the designer emits a
                // plain constructor call and then assigns each property separately.
                return new InstanceDescriptor((MemberInfo)typeof(ToolSeparator).GetConstructor(new Type[] { }), null, false);
            }
            // All other target types fall through to the base converter.
            return base.ConvertTo(context, culture, value, destType);
        }

        #endregion Methods 
    }
}
