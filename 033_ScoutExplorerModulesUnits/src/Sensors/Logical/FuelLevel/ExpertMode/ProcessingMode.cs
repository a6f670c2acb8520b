using System.Xml.Serialization;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode {
  /// <summary>Источник данных при анализе</summary>
  internal enum ProcessingMode { Continious, Chunked }
}
