// Stands in for the CityGuide plug-in library (CityGuidePlugInLib): the chart catalogue, context settings
// and traffic-jam interfaces that AxCityGuideControl hands out, with the members Scout.Explorer.Maps.CityGuideMap uses.
namespace CityGuidePlugInLib
{
    public interface ICatalog
    {
        void RemoveAllCharts();
    }

    public interface IContextSettings
    {
        int ShowJamsMode { get; set; }

        bool IsJamsOnlyOnActiveChart { get; set; }
    }

    public interface IJams
    {
        bool AutoApplying { get; set; }
    }
}
