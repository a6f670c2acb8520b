namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    /// <summary>
    /// The file dialog settings of the algorithm settings saved to and loaded from XML.
    /// </summary>
    internal static class XmlFileHelper
    {
        public const string XmlFilesFilter = "XML (*.xml)|*.xml";

        public const string XmlDefaultExt = ".xml";
    }
}
