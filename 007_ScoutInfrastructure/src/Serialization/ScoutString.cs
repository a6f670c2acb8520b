using System.ComponentModel;

namespace Scout.Infrastructure.Serialization
{
  /// <summary>
  /// The value wrapper that the String ClrType tag is read back as; the converter lets
  /// component-model code treat it as plain text.
  /// </summary>
  [TypeConverter(typeof(CustomDigitalValueConverter))]
  public struct ScoutString
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ScoutString" /> struct.
    /// </summary>
    /// <param name="str">The string.</param>
    public ScoutString(string str)
    {
      // A struct constructor must assign every field before it returns, and assigning the whole
      // struct through an object initializer does that while the setter stays private.
      this = new ScoutString
      {
        Value = str
      };
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <value>The value.</value>
    public string Value { get; private set; }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return Value;
    }

    /// <summary>
    /// Performs an implicit conversion from <see cref="ScoutString"/> to <see cref="System.String"/>.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns>The result of the conversion.</returns>
    public static implicit operator string(ScoutString str)
    {
      // A default ScoutString converts to null, not to an empty string.
      return str.Value;
    }

    /// <summary>
    /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="ScoutString"/>.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns>
    /// The result of the conversion.
    /// </returns>
    public static implicit operator ScoutString(string str)
    {
      return new ScoutString(str);
    }
  }
}
