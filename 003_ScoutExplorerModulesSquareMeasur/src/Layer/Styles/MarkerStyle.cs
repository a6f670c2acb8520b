/*
 * Holds fixed colors and sizes for vertex and edge markers, set once in the constructor and never
 * changed, with a Default preset.
 */
using System.Windows.Media;

namespace Scout.Explorer.Modules.SquareMeasure.Layer.Styles
{
	public class MarkerStyle
	{
		public Color VertexColor { get; }

		public int VertexRadius { get; }

		public Color EdgeColor { get; }

		public Color EdgeBorderColor { get; }

		public int EdgeRadius { get; }

		public int EdgeBorderThickness { get; }

		public MarkerStyle(Color vertexColor, int vertexRadius, Color edgeColor, Color edgeBorderColor, int edgeRadius,
			int edgeBorderThickness)
		{
			this.VertexColor = vertexColor;
			this.VertexRadius = vertexRadius;
			this.EdgeColor = edgeColor;
			this.EdgeBorderColor = edgeBorderColor;
			this.EdgeRadius = edgeRadius;
			this.EdgeBorderThickness = edgeBorderThickness;
		}

		public static MarkerStyle Default()
		{
			// Arguments in order give red vertices of radius 4, and white edges of radius 4 with a
			// red border of thickness 1.
			return new MarkerStyle(Colors.Red, 4, Colors.White, Colors.Red, 4, 1);
		}
	}
}
