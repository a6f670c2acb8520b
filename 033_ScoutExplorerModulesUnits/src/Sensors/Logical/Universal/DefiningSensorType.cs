namespace Scout.Explorer.Modules.Units.Sensors.Logical.Universal {
  /// <summary>Тип данных, используемый при интерпретации</summary>
  public enum DefiningSensorType : byte { None = 0, Discrete = 1, Analog = 2 }
}
