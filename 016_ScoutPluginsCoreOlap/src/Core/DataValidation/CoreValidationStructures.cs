namespace Scout.Plugins.Core.Olap.Core.DataValidation
{
  /// <summary>
  /// Краткая информация о целочисленных границах.
  /// </summary>
  public struct CoreValidationIntegerValueBounds
  {
    /// <summary>
    /// Минимум.
    /// </summary>
    public long Min { get; private set; }
    /// <summary>
    /// Максимум.
    /// </summary>
    public long Max { get; private set; }

    /// <summary>
    /// Stores the bounds exactly as given; the constructor never checks that min is not greater
    /// than max.
    /// </summary>
    public CoreValidationIntegerValueBounds(long minValue, long maxValue)
      : this()
    {
      Min = minValue;
      Max = maxValue;
    }
  }

  /// <summary>
  /// Краткая информация о вещественных границах.
  /// </summary>
  public struct CoreValidationRealValueBounds
  {
    /// <summary>
    /// Минимум.
    /// </summary>
    public double Min { get; private set; }
    /// <summary>
    /// Максимум.
    /// </summary>
    public double Max { get; private set; }

    /// <summary>
    /// Same shape as the integer bounds but for real values; min and max are stored without being
    /// checked against each other.
    /// </summary>
    public CoreValidationRealValueBounds(double minValue, double maxValue)
      : this()
    {
      Min = minValue;
      Max = maxValue;
    }
  }
}
