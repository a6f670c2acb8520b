/*
 * Gives the ScoutTranslation protocol fixed text: the same string for name and title, plus a
 * separate description string.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutTranslation {
  public class ScoutTranslationProtocolDescriptor : IDeviceDataProtocolDescriptor {

    public string Name
    {
      get { return "ScoutTranslation"; }
    }

    public string Title
    {
      get { return "ScoutTranslation"; }
    }

    public string Description
    {
      get { return "Протокол трансляции с автономного шлюза"; }
    }
  }
}
