using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataValidation;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.Olap.DataAccess
{
	/// <summary>
	/// Represents binary container of dimension slices
	/// </summary>
	public class BinaryDimensionContainer
	{
		/// <summary>
		/// Dimension id
		/// </summary>
		public Guid DimensionId { get; private set; }
		
		/// <summary>
		/// Slices
		/// </summary>
		[NotNull]
		public IReadOnlyList<BinarySliceContainer> Slices { get; private set; }

		/// <summary>
		/// Instantiates new <see cref="BinaryDimensionContainer"/>
		/// </summary>
		/// <param name="dimensionId">Dimension id</param>
		/// <param name="slices">List of <see cref="BinarySliceContainer"/></param>
		public BinaryDimensionContainer(Guid dimensionId, IReadOnlyList<BinarySliceContainer> slices)
		{
			// Slices are stored as given; the reader drops entries with hour 0 before building
			// this.
			DimensionId = dimensionId;
			Slices = slices;
		}
	}
}
