/*
 * Holds fixed fill, border, thickness and dash settings for a square measure, with a nested marker
 * style and a shared Default instance. Dash values are kept both as a float array and as a
 * DoubleCollection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Scout.Explorer.Modules.SquareMeasure.Layer.Styles
{
	public class SquareMeasureStyle
	{
		/// <summary>
		/// Red fill at opacity 0.4, red border at opacity 1, thickness 2, dashes 16 on and 3 off.
		/// </summary>
		public static SquareMeasureStyle Default { get; } = new SquareMeasureStyle(Styles.MarkerStyle.Default(), Colors.Red,
			0.4, Colors.Red, 1,
			2, new float[] {16f, 3f});

		public SquareMeasureStyle(MarkerStyle markerStyle, Color fillColor, double fillOpacity, Color borderColor,
			double borderOpacity, int thickness, IEnumerable<float> dashArray = null)
		{
			this.Thickness = thickness;
			this.MarkerStyle = markerStyle;
			this.BorderOpacity = borderOpacity;
			this.BorderColor = borderColor;
			this.FillColor = fillColor;
			this.FillOpacity = fillOpacity;

			// With no dash array, both dash properties stay null and the measure is drawn solid.
			this.StrokeDashArray = null;
			if (dashArray == null)
			{
				return;
			}

			// Copies the input once, so the collection below is filled from this array, not the
			// caller's sequence.
			this.StrokeDashArray = dashArray.ToArray();
			this.StrokeDashCollection = new DoubleCollection();
			foreach (float f in this.StrokeDashArray)
			{
				this.StrokeDashCollection.Add(f);
			}
		}

		public MarkerStyle MarkerStyle { get; }

		public Color FillColor { get; }

		public double FillOpacity { get; }

		/// <summary>
		/// Builds a new brush on each read; FillOpacity is not applied to it.
		/// </summary>
		public Brush FillBrush => new SolidColorBrush(this.FillColor);

		public int Thickness { get; }

		public Color? BorderColor { get; }

		public Brush BorderBrush => this.BorderColor == null ? null : new SolidColorBrush(this.BorderColor.Value);

		public double BorderOpacity { get; }

		public float[] StrokeDashArray { get; }

		public DoubleCollection StrokeDashCollection { get; }
	}
}
