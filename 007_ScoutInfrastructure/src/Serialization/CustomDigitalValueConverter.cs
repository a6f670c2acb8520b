using System;
using System.ComponentModel;
using System.Globalization;

namespace Scout.Infrastructure.Serialization
{
  /// <summary>
  /// Converts between ScoutString and string in both directions and defers every other type to
  /// TypeConverter.
  /// </summary>
  public class CustomDigitalValueConverter : TypeConverter
  {
    /// <summary>
    /// Converts the given value object to the specified type, using the specified context and culture information.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
    /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
    /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
    /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the value parameter to.</param>
    /// <returns>
    /// An <see cref="T:System.Object"/> that represents the converted value.
    /// </returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        // Converting to string first unboxes the value to ScoutString, so a value of any other
        // type throws InvalidCastException.
        return (string)(ScoutString)value;
      }
      else if (destinationType == typeof(ScoutString))
      {
        return (ScoutString)value;
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Converts the given object to the type of this converter, using the specified context and culture information.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
    /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
    /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
    /// <returns>
    /// An <see cref="T:System.Object"/> that represents the converted value.
    /// </returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Strings are wrapped and existing ScoutString values are passed through unchanged; other
      // sources use the base behaviour, which throws NotSupportedException.
      if (value is string str)
      {
        return (ScoutString)str;
      }

      if (value is ScoutString scoutString)
      {
        return scoutString;
      }

      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Returns whether this converter can convert the object to the specified type, using the specified context.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
    /// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
    /// <returns>
    /// true if this converter can perform the operation; otherwise, false.
    /// </returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      // Accepts string and ScoutString in addition to whatever the base converter already
      // supports.
      return base.CanConvertTo(context, destinationType) || destinationType == typeof(string) || destinationType == typeof(ScoutString);
    }

    /// <summary>
    /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
    /// <param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
    /// <returns>
    /// true if this converter can perform the conversion; otherwise, false.
    /// </returns>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return base.CanConvertFrom(context, sourceType) || sourceType == typeof(string) || sourceType == typeof(ScoutString);
    }
  }
}
