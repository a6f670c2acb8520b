/*
 * Declares the internal contract for drawing tracks on an IMap: adding, redrawing, refreshing and
 * removing a track's TrackDrawObject, redrawing one parking object, and rendering each kind of
 * track element. Each Render method takes a track and one settings struct from Layer.Data and
 * returns the drawn objects as an untyped list.
 */
using System.Collections.Generic;
using System.Windows;

using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Core.Client.Tracks;

using Scout.Explorer.Modules.Tracks.Layer.Data;
using System;

namespace Scout.Explorer.Modules.Tracks.Layer
{
	internal interface ITrackDrawer
	{
		// properties

		IMap Map { get; }

		// functions

		TrackDrawObject AddTrack(TrackViewModel track, TrackDrawObject trackDrawingObject);
		/// <summary>
		/// Takes both the old and the new draw object and returns a TrackDrawObject.
		/// </summary>
		TrackDrawObject RedrawTrack(TrackViewModel track, TrackDrawObject oldTrackDrawingObject, TrackDrawObject newTrackDrawingObject);
		void RedrawTrackPreparing(TrackViewModel track, TrackDrawObject oldTrackDrawingObject);
		void RefreshTrack(TrackViewModel track, TrackDrawObject trackDrawingObject);
		void RedrawParking(TrackViewModel track, TrackDrawObject trackDrawingObject, ParkingSignatureObject parkingObject);
		void UpdateBinding();

		List<Object> RenderBoundPolyLine(TrackViewModel track, BoundLineInfo settings);
		List<Object> RenderBoundPolygon(TrackViewModel track, BoundPolygonInfo settings);
		List<Object> RenderMarker(TrackViewModel track, MarkerInfo settings);
		List<Object> RenderArrowSignature(TrackViewModel track, ArrowSignatureInfo settings);
		List<Object> RenderStopSignature(TrackViewModel track, ParkingSignatureInfo settings);
		List<Object> RenderBreakSignature(TrackViewModel track, BreakSignatureInfo settings);
		void RemoveTrack(TrackDrawObject trackDrawingObject);
	}
}
