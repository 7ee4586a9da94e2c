namespace VelmeTor.TreeView.Tree.Style {
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

public class ListColumnColorStyleConverter : ExpandableObjectConverter {
    #region Methods (2)

    // Public Methods (2) 

    /// <summary>
    /// Determines whether this instance can convert to.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="destType">Type of the dest.</param>
    /// <returns></returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
      // Supporting InstanceDescriptor lets the designer write code that creates this style.
      if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) {
        return true;
      } else return base.CanConvertTo(context, destType);
    }

    /// <summary>
    /// To the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="culture">The culture.</param>
    /// <param name="value">The value.</param>
    /// <param name="destType">Type of the dest.</param>
    /// <returns></returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
      if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) {
        // The parameterless constructor is described with isComplete set to false. The designer
        // then emits "new ListColumnColorStyle()" and sets the individual properties afterwards.
        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(ListColumnColorStyle).GetConstructor(new Type[0]), null, false);
      } else return base.ConvertTo(context, culture, value, destType);
    }
    #endregion Methods
  }
}
