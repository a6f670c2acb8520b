/*
 * Contract for drawing square measures and markers; Add methods return objects that Remove later
 * accepts.
 */
namespace Scout.Explorer.Modules.SquareMeasure.Layer
{
	public interface ISquareMeasureDrawer
	{
		object AddSquareMeasure(SquareMeasureViewModel squareMeasureViewModel);

		object AddMarker(Marker marker);

		void Remove(object drawingObject);

		void Refresh();
	}

	public enum MarkerType
	{
		Vertex,
		Edge
	}
}
