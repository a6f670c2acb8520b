/*
 * Navigation data for one slice: an optional initial point, then a list of timestamped points,
 * each holding a Navigation value. The properties have private setters, so they are fixed once the
 * constructor runs.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation
{
  public class NavigationSlice: ISliceData
  {
    public NavigationSlicePoint? InitialPoint
    { get; private set; }

    public IReadOnlyList<NavigationSlicePoint> Points
    { get; private set; }

    public NavigationSlice(NavigationSlicePoint? initialPoint, IReadOnlyList<NavigationSlicePoint> points)
    {
      InitialPoint = initialPoint;
      Points = points;
    }
  }

  /// <summary>
  /// One timestamped navigation sample. The this() call lets the auto-property setters run inside
  /// the struct constructor.
  /// </summary>
  public struct NavigationSlicePoint
  {
    public System.DateTime TimestampUtc
    { get; private set; }

    public Scout.Infrastructure.Geo.Navigation Navigation
    { get; private set; }

    public NavigationSlicePoint(System.DateTime timestampUtc, Scout.Infrastructure.Geo.Navigation navigation)
      : this()
    {
      TimestampUtc = timestampUtc;
      Navigation = navigation;
    }
  }
}
