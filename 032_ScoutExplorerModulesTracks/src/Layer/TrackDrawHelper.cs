/*
 * Turns a track view model into map drawing objects through an ITrackDrawer. Screen positions of
 * all track points are computed once in a batch, and a spaced-out subset of movement points is
 * chosen for direction arrows. Lines, stop and break signatures, arrows and markers are then
 * rendered into one TrackDrawObject that is handed to the drawer. Lines follow the track's periods
 * in time order, split at colour changes and every 999 points, with dashed two-point connectors
 * for stops and breaks. Render steps read one shared location-to-screen-point dictionary, so it
 * must hold every non-null point's location; break signatures add their midpoints to it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Scout.Explorer.Modules.Tracks.Layer.Data;
using Scout.Explorer.Modules.Tracks.Properties;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;

namespace Scout.Explorer.Modules.Tracks.Layer {
	/// <summary>
	/// Stateless helper whose fields are static read-only style and layout values shared by every
	/// track drawn.
	/// </summary>
	internal static class TrackDrawHelper {
		/// <summary>
		/// Dash pattern for the 3-pixel fill of stop and break segments: 4 on, 8/3 (about 2.67)
		/// off.
		/// </summary>
		private static readonly double[] LineDashArray = new[] {4d, 8d / 3d};
		/// <summary>
		/// Shorter dash pattern used for the 5-pixel dark border drawn under dashed segments.
		/// </summary>
		private static readonly double[] LineBorderDashArray = new[] {2.4, 1.6};
		private static readonly CornerRadius LineCornerRadius = new CornerRadius(1);
		private static readonly CornerRadius LineBorderCornerRadius = new CornerRadius(1);

		/// <summary>
		/// Gray used for break and voltmeter segments in place of the track colouring.
		/// </summary>
		private static readonly Color BreakLineColor = Color.FromArgb(0xFF, 0x80, 0x80, 0x80);
		private static readonly Color ArrowBorderColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);

		private static readonly FontFamily ArrowSignatureFontFamily = new FontFamily("Tahoma");
		private static readonly Color ArrowSignatureFontColor = Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
		private static readonly CornerRadius ArrowSignatureCornerRadius = new CornerRadius(2);
		/// <summary>
		/// Arrow signatures are offset 12 right and 12 down from the arrow's screen point.
		/// </summary>
		private static readonly Thickness ArrowSignatureMargin = new Thickness(12, 12, 0, 0);
		private static readonly Thickness ArrowSignaturePadding = new Thickness(3, 2, 3, 2);
		private static readonly Color ArrowSignatureBackgroundColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xC7);

		/// <summary>
		/// These offsets are added to the stop panel's margin; RenderParkingSignature shows the
		/// resulting numbers.
		/// </summary>
		private static readonly Thickness StopSignatureDateTimeMarginFromPanel = new Thickness(39, 2, 0, 0);
		private static readonly Thickness StopSignatureNumberMargin = new Thickness(-5, -28, 0, 0);
		private static readonly Thickness StopSignatureDurationMarginFromPanel = new Thickness(3, 8, 0, 0);
		private static readonly FontInfo StopSignatureDateFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 10,
			IsBold = false
		};
		private static readonly FontInfo StopSignatureTimeFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 10,
			IsBold = true
		};
		private static readonly FontInfo StopSignatureNumberFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 8,
			IsBold = true
		};
		private static readonly FontInfo StopSignatureDurationFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0x00, 0x6D, 0xB5),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 11,
			IsBold = true
		};
		/// <summary>
		/// The pin is anchored at its bottom centre (origin 0.5, 1), so its tip sits on the stop's
		/// screen point.
		/// </summary>
		private static readonly ImageInfo StopSignatureSignImage = new ImageInfo {
			Uri = new Uri("Resources/TrackLayer/StopSignPin.png", UriKind.Relative),
			Origin = new Point(0.5, 1),
			Size = new Size(30, 46)
		};
		/// <summary>
		/// The short 84-pixel panel is used when only the time is shown; the 135-pixel one below is
		/// chosen when the date is visible.
		/// </summary>
		private static readonly ImageInfo StopShortImage = new ImageInfo {
			Uri = new Uri("Resources/TrackLayer/Frame84x30.png", UriKind.Relative),
			Origin = new Point(0, 0),
			Size = new Size(84, 30)
		};
		private static readonly ImageInfo StopLongImage = new ImageInfo {
			Uri = new Uri("Resources/TrackLayer/Frame135x30.png", UriKind.Relative),
			Origin = new Point(0, 0),
			Size = new Size(135, 30)
		};

		private static readonly Thickness BreakSignaturePanelMargin = new Thickness(10, 2, 0, 0);
		private static readonly Thickness BreakSignatureTitleDurationMarginFromPanel = new Thickness(3, 0, 0, 0);
		private static readonly Thickness BreakSignatureDateTimeMarginFromPanel = new Thickness(44, 2, 0, 0);
		private static readonly FontInfo BreakSignatureTitleFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0x4C, 0x27, 0x28),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 11,
			IsBold = false
		};
		private static readonly FontInfo BreakSignatureDurationFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0x4C, 0x27, 0x28),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 12,
			IsBold = true
		};
		private static readonly FontInfo BreakSignatureDateFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 10,
			IsBold = false
		};
		private static readonly FontInfo BreakSignatureTimeFont = new FontInfo {
			FontColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF),
			FontFamily = new FontFamily("Tahoma"),
			FontSize = 10,
			IsBold = true
		};
		/// <summary>
		/// Break panels: the 142-pixel one is used when the date is visible, otherwise the 91-pixel
		/// one; their own margins are replaced by BreakSignaturePanelMargin when drawn.
		/// </summary>
		private static readonly ImageInfo BreakSignaturePanelShortImage = new ImageInfo {
			Uri = new Uri("Resources/TrackLayer/OrangeFrame91.png", UriKind.Relative),
			Origin = new Point(0, 0),
			Size = new Size(91, 28),
			Margin = new Thickness(6, 2, 0, 0)
		};
		private static readonly ImageInfo BreakSignaturePanelLongImage = new ImageInfo {
			Uri = new Uri("Resources/TrackLayer/OrangeFrame142.png", UriKind.Relative),
			Origin = new Point(0, 0),
			Size = new Size(142, 28),
			Margin = new Thickness(6, 2, 0, 0)
		};

		/// <summary>
		/// Marker balloons are anchored at bottom centre by MarkerOrigin and carry a bottom margin
		/// of 10.
		/// </summary>
		private static readonly FontFamily MarkerFontFamily = new FontFamily("Tahoma");
		private static readonly Thickness MarkerMargin = new Thickness(0, 0, 0, 10);
		private static readonly Thickness MarkerPadding = new Thickness(4, 2, 4, 2);
		private static readonly Thickness MarkerTextBlockPadding = new Thickness(8, 0, 8, 0);
		private static readonly CornerRadius MarkerCornerRadius = new CornerRadius(3);
		private static readonly Point MarkerOrigin = new Point(0.5, 1);

		/// <summary>
		/// Builds a fresh draw object and registers it with the drawer, returning whatever AddTrack
		/// returns; a null drawer draws nothing and yields null. Screen positions are computed
		/// first because signature-node selection and every render step look points up in that
		/// dictionary.
		/// </summary>
		public static TrackDrawObject DrawTrack(ITrackDrawer drawer, TrackViewModel track) {
			if(drawer == null) {
				return null;
			}

			var screenPositions = CalculateScreenPositions(drawer.Map, track);

			var signatureNodes = CalculateSignatureNodes(drawer.Map, track, screenPositions);

			var trackDrawObject = new TrackDrawObject();
			DrawTrackLines(drawer, trackDrawObject, track, screenPositions);
			DrawTrackNodeSignatures(drawer, trackDrawObject, track, signatureNodes, screenPositions);
			// Markers come from the track's customization and may be null, which yields an empty
			// marker list.
			DrawTrackMarkers(drawer, trackDrawObject, track, track.Customization?.Markers, screenPositions);

			return drawer.AddTrack(track, trackDrawObject);
		}

		/// <summary>
		/// Rebuilds every part from the current map positions and hands both the old and the new
		/// object to the drawer, returning its result; with no drawer the old object comes back
		/// unchanged.
		/// </summary>
		public static TrackDrawObject RedrawTrack(ITrackDrawer drawer, TrackViewModel track, TrackDrawObject drawedObject) {
			if(drawer == null) {
				return drawedObject;
			}

			var screenPositions = CalculateScreenPositions(drawer.Map, track);

			var signatureNodes = CalculateSignatureNodes(drawer.Map, track, screenPositions);

			var trackDrawObject = new TrackDrawObject {Lines = drawedObject.Lines, ParkingSignatures = drawedObject.ParkingSignatures};
			DrawTrackLines(drawer, trackDrawObject, track, screenPositions);
			DrawTrackNodeSignatures(drawer, trackDrawObject, track, signatureNodes, screenPositions);
			DrawTrackMarkers(drawer, trackDrawObject, track, track.Customization?.Markers, screenPositions);

			return drawer.RedrawTrack(track, drawedObject, trackDrawObject);
		}

		/// <summary>
		/// Forwards to the drawer; a null drawer makes this a no-op.
		/// </summary>
		public static void RedrawTrackPreparing(ITrackDrawer drawer, TrackViewModel track, TrackDrawObject drawedObject) {
			if(drawer == null) {
				return;
			}

			drawer.RedrawTrackPreparing(track, drawedObject);
		}

		/// <summary>
		/// Forwards to the drawer; a null drawer makes this a no-op.
		/// </summary>
		public static void RemoveTrack(ITrackDrawer drawer, TrackDrawObject drawingObject) {
			if(drawer == null) {
				return;
			}

			drawer.RemoveTrack(drawingObject);
		}

		#region Drawing lines
		/// <summary>
		/// Walks the track's periods in order while one point index moves forward through
		/// track.Points, so periods and points must both be in time order. Parking periods produce
		/// a stop signature and, later, a dashed connector to the next movement. Movement and Break
		/// periods produce line segments, and Break periods also get a signature. Missing points,
		/// periods or options leave all three lists empty rather than null.
		/// </summary>
		private static void DrawTrackLines(ITrackDrawer drawer, TrackDrawObject trackDrawObject, TrackViewModel track, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			if(trackDrawObject == null) {
				return;
			}
			if(track == null || track.Points == null || track.Points.Length == 0 || screenPositions == null) {
				trackDrawObject.ParkingSignatures = new List<ParkingSignatureObject>();
				trackDrawObject.BreakSignatures = new List<object>();
				trackDrawObject.Lines = new List<object>();
				return;
			}

			var trackDrawOptions = track.DrawOptions;
			if(trackDrawOptions == null) {
				trackDrawObject.ParkingSignatures = new List<ParkingSignatureObject>();
				trackDrawObject.BreakSignatures = new List<object>();
				trackDrawObject.Lines = new List<object>();
				return;
			}

			// DrawLine stages line output through lastBorders, preLastLines and lastLines; lines
			// receives only flushed items until the end of the method.
			var lines = new List<object>();
			var lastBorders = new List<object>();
			var preLastLines = new List<object>();
			var lastLines = new List<object>();
			var breakSignatures = new List<object>();
			var parkingSignatures = new List<ParkingSignatureObject>();

			// Stops are numbered from 1 in period order. lastStopTimeIndex holds the point index
			// of the stop just seen, so the next Movement period can connect to it.
			int parkingNumber = 0;
			int? lastStopTimeIndex = null;

			var trackPeriods = track.Periods;

			int coloringIndex = 0;
			// The colour index only moves forward, so Coloring entries must be ordered by
			// ChangeColorTime. With no entries, a default TrackColoringInfo is used for the whole
			// track.
			var coloringInfo = trackDrawOptions.Coloring.Length == 0 ? new TrackColoringInfo() : trackDrawOptions.Coloring[coloringIndex];

			var trackPoints = track.Points;

			// Each period's search starts where the previous one left off instead of at 0, which
			// keeps the whole walk linear in the number of points.
			int lastValidIndex = 0;
			for(int periodIndex = 0; periodIndex < trackPeriods.Length; periodIndex++) {
				var period = trackPeriods[periodIndex];
				int beginIndex = 0;
				if(lastValidIndex > 0) {
					beginIndex = lastValidIndex;
				}
				// Пошук індексу точки, з якої починається період
				while(beginIndex < trackPoints.Length) {
					var locationItem = trackPoints[beginIndex];
					if(locationItem == null) {
						beginIndex++;
						continue;
					}
					// Points before the period start are skipped, and null points are skipped too,
					// so a period can begin after a gap.
					if(locationItem.Timestamp < period.Period.Begin) {
						beginIndex++;
						continue;
					}
					// When the first point at or after the begin time is strictly later, the index
					// steps back one point, so the period starts from the last point before it and
					// its line joins the previous period. Example: with points at 10:00 and 10:04
					// and a period beginning at 10:02, the 10:00 point is used.
					if(locationItem.Timestamp > period.Period.Begin && beginIndex > 0) {
						beginIndex--;
						break;
					}
					break;
				}
				beginIndex = Math.Min(beginIndex, trackPoints.Length - 1); // Підстрахуємось на тип період серед інших періодів
				lastValidIndex = beginIndex;

				// A parking period draws no line of its own; its signature is placed at the
				// period's first point, and that index is kept for the connector.
				if(period.PeriodType == TrackPeriodType.Parking) {
					parkingNumber++;
					var parkingSignature = RenderParkingSignature(drawer, track, period, beginIndex, parkingNumber, screenPositions);
					if(parkingSignature != null) {
						parkingSignatures.Add(parkingSignature);
					}
					lastStopTimeIndex = beginIndex;
					continue;
				}
				if(period.PeriodType == TrackPeriodType.Movement) {
					// For a Movement period right after a parking, a connector is drawn from the
					// stop point to the movement start. It is typed as Parking, so RenderTrackLine
					// makes it a dashed two-point line.
					if(lastStopTimeIndex.HasValue) {
						DrawLine(lastBorders, lastLines, preLastLines, lines, drawer, track, TrackPeriodType.Parking, lastStopTimeIndex.Value, beginIndex, coloringInfo, screenPositions);
					}
				}
				// Any other period type breaks the stop-to-movement link.
				lastStopTimeIndex = null;

				// Unknown periods draw nothing, but still advance the scan position for the next
				// period.
				if(period.PeriodType == TrackPeriodType.Unknown) {
					continue;
				}

				// Marks the start of the segment not yet drawn; segments run from here to the
				// current index.
				int movementTimePeriodIndex = beginIndex;
				while(beginIndex < trackPoints.Length) {
					var locationItem = trackPoints[beginIndex];
					if(locationItem == null) {
						beginIndex++;
						continue;
					}
					// Scanning continues while inside the period but stops at the track's last
					// point, so the closing segment below always gets its turn.
					if(locationItem.Timestamp < period.Period.End && beginIndex < trackPoints.Length - 1) {
						// A colour change is due once the point's time reaches the next Coloring
						// entry's ChangeColorTime.
						bool movementPeriodColorChanged = coloringIndex < (trackDrawOptions.Coloring.Length - 1) && locationItem.Timestamp >= trackDrawOptions.Coloring[coloringIndex + 1].ChangeColorTime;
						// Segments are also cut at 999 points. Example: a segment starting at
						// index 0 is cut when beginIndex reaches 998 (998 - 0 + 1 = 999) and drawn
						// as 0..999. The next segment then starts at 998, so neighbouring pieces
						// share points and leave no gap.
						if(movementPeriodColorChanged || (beginIndex - movementTimePeriodIndex + 1) >= 999) {
							if(beginIndex > movementTimePeriodIndex) {
								int addIndex = beginIndex < (trackPoints.Length - 1) ? 1 : 0;
								DrawLine(lastBorders, lastLines, preLastLines, lines, drawer, track, period.PeriodType, movementTimePeriodIndex, beginIndex + addIndex, coloringInfo, screenPositions);
							}
							movementTimePeriodIndex = beginIndex;

							if(movementPeriodColorChanged) {
								// Якщо змінилося кольорове оформлення маршруту, відповідно, необхідно відрисувати лінію на той момент
								while(coloringIndex < (trackDrawOptions.Coloring.Length - 1) && locationItem.Timestamp >= trackDrawOptions.Coloring[coloringIndex + 1].ChangeColorTime) {
									coloringIndex++;
									coloringInfo = trackDrawOptions.Coloring[coloringIndex];
								}
							}
						}

						beginIndex++;
						continue;
					}
					// When the scan stopped past the period end, it steps back so the segment ends
					// at the last point inside the period. A point exactly at the end time stays
					// as the segment end.
					if(locationItem.Timestamp > period.Period.End) {
						beginIndex--;
					}

					if(beginIndex > movementTimePeriodIndex) {
						// A movement segment is extended by one point into the following period so
						// it meets the next line. This is skipped at the track's last point and
						// when the next period is not Movement; for other period types addIndex
						// stays 0.
						int addIndex = period.PeriodType == TrackPeriodType.Movement && beginIndex < (trackPoints.Length - 1) ? 1 : 0;
						if(periodIndex < trackPeriods.Length - 1 && trackPeriods[periodIndex + 1].PeriodType != TrackPeriodType.Movement) {
							addIndex = 0;
						}
						DrawLine(lastBorders, lastLines, preLastLines, lines, drawer, track, period.PeriodType, movementTimePeriodIndex, beginIndex + addIndex, coloringInfo, screenPositions);
					}

					// The break signature spans the period's last drawn segment, from its start
					// index to its end index, and is placed at their midpoint.
					if(period.PeriodType == TrackPeriodType.Break) {
						var breakSignature = RenderBreakSignature(drawer, track, period, movementTimePeriodIndex, beginIndex, screenPositions);
						if(breakSignature != null) {
							breakSignatures.AddRange(breakSignature);
						}
					}

					movementTimePeriodIndex = beginIndex;
					break;
				}

				beginIndex = Math.Min(beginIndex, trackPoints.Length - 1); // Підстрахуємось на тип період серед інших періодів
				// The next period's search resumes here; taking the maximum keeps it from
				// restarting before this period's last segment start.
				beginIndex = Math.Max(movementTimePeriodIndex, beginIndex);
				lastValidIndex = beginIndex;
			}

			// The staged items are flushed in this order: the last border, then the two pending
			// fills. After segments with borders B1..Bn and fills L1..Ln, the list reads B1, B2,
			// L1, B3, L2, ..., Bn, Ln-1, Ln, so each fill follows the border of the segment after
			// it.
			if(lastBorders.Count > 0) {
				lines.AddRange(lastBorders);
				lastBorders.Clear();
			}
			if(lastLines.Count > 0) {
				lines.AddRange(lastLines);
				lastLines.Clear();
			}
			if(preLastLines.Count > 0) {
				lines.AddRange(preLastLines);
				preLastLines.Clear();
			}

			trackDrawObject.Lines = lines;
			trackDrawObject.ParkingSignatures = parkingSignatures;
			trackDrawObject.BreakSignatures = breakSignatures;
		}

		/// <summary>
		/// Renders one segment as a dark border plus a fill and holds each back in a short queue.
		/// The new border waits in lastBorders, and the new fill waits two calls, first in
		/// preLastLines and then in lastLines, before reaching movePeriods. Items already held are
		/// moved out first, so nothing is lost and the order shown at the end of DrawTrackLines is
		/// kept.
		/// </summary>
		private static void DrawLine(List<object> lastBorders, List<object> lastLines, List<object> preLastLines, List<object> movePeriods, ITrackDrawer drawer, TrackViewModel track, TrackPeriodType periodType, int beginIndex, int endIndex, TrackColoringInfo coloringInfo, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			if(lastBorders.Count > 0) {
				movePeriods.AddRange(lastBorders);
				lastBorders.Clear();
			}
			lastBorders.AddRange(RenderTrackLineBorder(drawer, track, periodType, beginIndex, endIndex, coloringInfo, screenPositions));
			if(lastLines.Count > 0) {
				movePeriods.AddRange(lastLines);
				lastLines.Clear();
			}
			if(preLastLines.Count > 0) {
				lastLines.AddRange(preLastLines);
				preLastLines.Clear();
			}
			preLastLines.AddRange(RenderTrackLine(drawer, track, periodType, beginIndex, endIndex, coloringInfo, screenPositions));
		}

		/// <summary>
		/// Builds the stop pin, number, begin and end date-time texts and duration for one parking
		/// period, anchored at the point at locationIndex. The result carries a size and margin
		/// describing the area it covers. Returns null for a missing track or dictionary, an
		/// out-of-range index or a null point.
		/// </summary>
		private static ParkingSignatureObject RenderParkingSignature(ITrackDrawer drawer, TrackViewModel track, TrackPeriod period, int locationIndex, int parkingNumber, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			if(track == null) {
				return null;
			}
			if(screenPositions == null) {
				return null;
			}
			if(!CheckIndexIsValid(track.Points.Length, locationIndex)) {
				return null;
			}

			bool isDateTimeVisible = track.DrawOptions.IsDateVisible || track.DrawOptions.IsTimeVisible;
			bool isLongSign = track.DrawOptions.IsDateVisible;

			var point = track.Points[locationIndex];
			if(point == null) {
				return null;
			}
			var location = point.Location;
			// This is an indexer lookup, so the location must be present in the dictionary built
			// by CalculateScreenPositions.
			var locationScreenPoint = screenPositions[location];

			var timeOfBegin = period.Period.Begin;
			// Times are built from components as HH:mm, or HH:mm:ss when seconds are shown;
			// 9:05:07 gives "09:05" or "09:05:07". Dates use the current culture's short date
			// format.
			var timeBeginText = track.DrawOptions.IsSecondsVisible
				? string.Format("{0}:{1}:{2}", timeOfBegin.Hour.ToString("00"), timeOfBegin.Minute.ToString("00"), timeOfBegin.Second.ToString("00"))
				: string.Format("{0}:{1}", timeOfBegin.Hour.ToString("00"), timeOfBegin.Minute.ToString("00"));
			var dateBeginText = timeOfBegin.Date.ToShortDateString();

			var timeOfEnd = period.Period.End;
			var timeEndText = track.DrawOptions.IsSecondsVisible
				? string.Format("{0}:{1}:{2}", timeOfEnd.Hour.ToString("00"), timeOfEnd.Minute.ToString("00"), timeOfEnd.Second.ToString("00"))
				: string.Format("{0}:{1}", timeOfEnd.Hour.ToString("00"), timeOfEnd.Minute.ToString("00"));
			var dateEndText = timeOfEnd.Date.ToShortDateString();

			// The number uses invariant digits, for example "№ 3" for the third parking period of
			// the track.
			var numberText = "№ " + parkingNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);

			// The duration shows whole hours, which can exceed 24, plus the minute part, with
			// seconds truncated: 26 h 5 min 40 s gives "26:05".
			var durationText = string.Format("{0}:{1}", ((int)period.Period.Duration.TotalHours).ToString("00"), period.Period.Duration.Minutes.ToString("00"));

			var signatureInfo = new ParkingSignatureInfo {
				DateFont = StopSignatureDateFont,
				TimeFont = StopSignatureTimeFont,
				Location = location,
				Point = locationScreenPoint,
				SpaceBetweenDatePartsWidth = 1.5,
				DateBeginText = dateBeginText,
				TimeBeginText = timeBeginText,
				DateEndText = dateEndText,
				TimeEndText = timeEndText,
				NumberFont = StopSignatureNumberFont,
				NumberText = numberText,
				DurationFont = StopSignatureDurationFont,
				DurationText = durationText,
				NumberMargin = new Thickness(StopSignatureNumberMargin.Left, StopSignatureNumberMargin.Top, StopSignatureNumberMargin.Right, StopSignatureNumberMargin.Bottom)
			};

			// This shared pin image's origin and size drive the panel and size calculations below.
			var sign = StopSignatureSignImage;
			signatureInfo.Sign = sign;

			if(isDateTimeVisible) {
				var panelImage = isLongSign ? StopLongImage : StopShortImage;
				if(sign.Size != null) {
					// The panel starts 1 pixel right of the pin's centre line, level with the
					// pin's top: a 30×46 pin at origin (0.5, 1) gives a margin of (16, -46).
					panelImage.Margin = new Thickness(sign.Size.Value.Width * sign.Origin.X + 1, -sign.Size.Value.Height * sign.Origin.Y, 0, 0);
				}
				signatureInfo.Panel = panelImage;

				// Date and time text sits 39 right and 2 below the panel corner, giving (55, -44)
				// with the default pin. It moves 4 left, to 51, when seconds are shown without the
				// date.
				signatureInfo.DateTimeMargin = new Thickness(
					panelImage.Margin.Left + StopSignatureDateTimeMarginFromPanel.Left - (!track.DrawOptions.IsDateVisible && track.DrawOptions.IsSecondsVisible ? 4 : 0),
					panelImage.Margin.Top + StopSignatureDateTimeMarginFromPanel.Top,
					panelImage.Margin.Right + StopSignatureDateTimeMarginFromPanel.Right,
					panelImage.Margin.Bottom + StopSignatureDateTimeMarginFromPanel.Bottom
				);

				// With the default pin, the duration text lands at (19, -38).
				signatureInfo.DurationMargin = new Thickness(
					panelImage.Margin.Left + StopSignatureDurationMarginFromPanel.Left,
					panelImage.Margin.Top + StopSignatureDurationMarginFromPanel.Top,
					panelImage.Margin.Right + StopSignatureDurationMarginFromPanel.Right,
					panelImage.Margin.Bottom + StopSignatureDurationMarginFromPanel.Bottom
				);
			}

			// Size and margin describe the visible box relative to the point and stay zero when
			// stops are hidden.
			double width = 0;
			double height = 0;
			Thickness margin = new Thickness();
			if(track.DrawOptions.IsStopsVisible) {
				width += 1; // Ширина опорної точки
				var signSize = sign.SizeValue;
				width += signSize.Width;
				// Example with the default pin and the long panel: width 1 + 30 + 135 = 166,
				// height 30, margin (-15, -46). With the short panel the width is 115, and without
				// date or time the box is 31 by 46.
				margin.Left = -signSize.Width * sign.Origin.X;
				margin.Top = -signSize.Height * sign.Origin.Y;
				if(isDateTimeVisible) {
					var panelSize = isLongSign ? StopLongImage.SizeValue : StopShortImage.SizeValue;
					width += panelSize.Width;
					height = panelSize.Height;
				} else {
					height = signSize.Height;
				}
			}

			// The drawer renders the signature info, and the returned object pairs those map
			// objects with the number, location and covered area.
			var mapObjects = drawer.RenderStopSignature(track, signatureInfo);
			var parkingSignature = new ParkingSignatureObject {
				Number = signatureInfo.NumberText,
				Location = signatureInfo.Location,
				MapObjects = mapObjects,
				Size = new Size(width, height),
				Margin = margin
			};
			return parkingSignature;
		}

		/// <summary>
		/// Builds the break label for the points from beginIndex to endIndex. A missing track or
		/// hidden date and time give an empty list, while invalid or reversed indices give null,
		/// which the caller skips.
		/// </summary>
		private static IEnumerable<object> RenderBreakSignature(ITrackDrawer drawer, TrackViewModel track, TrackPeriod period, int beginIndex, int endIndex, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			if(track == null) {
				return new List<object>();
			}
			if(!CheckIndexIsValid(track.Points.Length, beginIndex)) {
				return null;
			}
			if(!CheckIndexIsValid(track.Points.Length, endIndex)) {
				return null;
			}
			if(endIndex < beginIndex) {
				return null;
			}

			bool isDateTimeVisible = track.DrawOptions.IsDateVisible || track.DrawOptions.IsTimeVisible;
			bool isLongSign = track.DrawOptions.IsDateVisible;

			// isLongSign implies isDateTimeVisible, so this returns whenever neither date nor time
			// is shown.
			if(!isDateTimeVisible && !isLongSign) {
				return new List<object>();
			}

			var beginPoint = track.Points[beginIndex];
			var endPoint = track.Points[endIndex];

			if(beginPoint == null || endPoint == null) {
				return new List<object>();
			}

			// The label anchor is the plain average of the two points' latitude and longitude;
			// (50.0, 30.0) and (50.2, 30.4) give (50.1, 30.2).
			var location = new Location((beginPoint.Location.Latitude + endPoint.Location.Latitude) / 2, (beginPoint.Location.Longitude + endPoint.Location.Longitude) / 2);
			Point locationScreenPoint;
			// The midpoint is usually not a track point, so it is projected on demand and stored
			// in the shared dictionary for later lookups. A null projection falls back to (0, 0).
			if(!screenPositions.TryGetValue(location, out locationScreenPoint)) {
				locationScreenPoint = drawer.Map.ToScreenCoordinates(location) ?? new Point();
				screenPositions[location] = locationScreenPoint;
			}

			var timeOfBegin = period.Period.Begin;
			var timeBeginText = track.DrawOptions.IsSecondsVisible
				? string.Format("{0}:{1}:{2}", timeOfBegin.Hour.ToString("00"), timeOfBegin.Minute.ToString("00"), timeOfBegin.Second.ToString("00"))
				: string.Format("{0}:{1}", timeOfBegin.Hour.ToString("00"), timeOfBegin.Minute.ToString("00"));
			var dateBeginText = timeOfBegin.Date.ToShortDateString();

			var timeOfEnd = period.Period.End;
			var timeEndText = track.DrawOptions.IsSecondsVisible
				? string.Format("{0}:{1}:{2}", timeOfEnd.Hour.ToString("00"), timeOfEnd.Minute.ToString("00"), timeOfEnd.Second.ToString("00"))
				: string.Format("{0}:{1}", timeOfEnd.Hour.ToString("00"), timeOfEnd.Minute.ToString("00"));
			var dateEndText = timeOfEnd.Date.ToShortDateString();

			var titleText = Resources.Layer_BreakPeriodTitle;
			var durationText = string.Format("{0}:{1}", ((int)period.Period.Duration.TotalHours).ToString("00"), period.Period.Duration.Minutes.ToString("00"));

			// The panel's own (6, 2) margin is overwritten by BreakSignaturePanelMargin (10, 2).
			var panel = track.DrawOptions.IsDateVisible ? BreakSignaturePanelLongImage : BreakSignaturePanelShortImage;
			panel.Margin = BreakSignaturePanelMargin;

			// Margins add the panel margin to each offset: title and duration at (13, 2), date and
			// time at (54, 4). The date-time left offset moves 3 left, to 51, when seconds are
			// shown without the date.
			var signatureInfo = new BreakSignatureInfo {
				DateFont = BreakSignatureDateFont,
				TimeFont = BreakSignatureTimeFont,
				Location = location,
				Point = locationScreenPoint,
				Panel = panel,
				PanelMargin = BreakSignaturePanelMargin,
				TitleFont = BreakSignatureTitleFont,
				TitleText = titleText,
				DurationFont = BreakSignatureDurationFont,
				DurationText = durationText,
				DateBeginText = dateBeginText,
				TimeBeginText = timeBeginText,
				DateEndText = dateEndText,
				TimeEndText = timeEndText,
				SpaceBetweenDatePartsWidth = 1.5,
				TitleDurationMargin = new Thickness(BreakSignaturePanelMargin.Left + BreakSignatureTitleDurationMarginFromPanel.Left, BreakSignaturePanelMargin.Top + BreakSignatureTitleDurationMarginFromPanel.Top, BreakSignaturePanelMargin.Right + BreakSignatureTitleDurationMarginFromPanel.Right, BreakSignaturePanelMargin.Bottom + BreakSignatureTitleDurationMarginFromPanel.Bottom),
				DateTimeMargin = new Thickness(BreakSignaturePanelMargin.Left + BreakSignatureDateTimeMarginFromPanel.Left - (!track.DrawOptions.IsDateVisible && track.DrawOptions.IsSecondsVisible ? 3 : 0), BreakSignaturePanelMargin.Top + BreakSignatureDateTimeMarginFromPanel.Top, BreakSignaturePanelMargin.Right + BreakSignatureDateTimeMarginFromPanel.Right, BreakSignaturePanelMargin.Bottom + BreakSignatureDateTimeMarginFromPanel.Bottom)
			};

			return drawer.RenderBreakSignature(track, signatureInfo);
		}

		private static bool CheckIndexIsValid(int arrayLength, int index) {
			return index >= 0 && index < arrayLength;
		}

		/// <summary>
		/// Builds the 3-pixel fill for points beginIndex..endIndex. Break and Voltmeter segments
		/// are gray and dashed, Parking connectors are dashed in the track colouring, and other
		/// types are solid and coloured.
		/// </summary>
		private static IEnumerable<object> RenderTrackLine(ITrackDrawer drawer, TrackViewModel track, TrackPeriodType periodType,int beginIndex, int endIndex, TrackColoringInfo coloringInfo, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			bool isBreak = periodType == TrackPeriodType.Break || periodType == TrackPeriodType.Voltmeter;
			bool isStop = periodType == TrackPeriodType.Parking;
			
			bool isDashed = isBreak || isStop;
			
			double[] dashArray = isDashed ? LineDashArray : null;

			var lines = new List<object>();

			
			var locations = new List<Location>(Math.Max(0, endIndex - beginIndex + 1));
			var points = new List<Point>(locations.Capacity);
			for(int i = beginIndex; i <= endIndex; i++) {
				// Dashed segments keep only their two end points, giving a straight dashed
				// connector: indices 10..20 yield only points 10 and 20. Null points are left out.
				if(isDashed && i > beginIndex && i < endIndex) {
					continue;
				}
				var locationItem = track.Points[i];
				if(locationItem == null) {
					continue;
				}
				var location = locationItem.Location;
				locations.Add(location);
				points.Add(screenPositions[location]);
			}

			var boundLineInfo = new BoundLineInfo {
				DashArray = dashArray,
				IsDark = false,
				StrokeThickness = 3,
				Locations = locations.ToArray(),
				CornerRadius = LineCornerRadius,
				Points = points.ToArray()
			};
			if(isBreak) {
				boundLineInfo.StrokeColor = BreakLineColor;
			} else {
				boundLineInfo.StrokeColoring = coloringInfo;
			}
			// The outer area is computed from the kept locations only.
			boundLineInfo.OuterRect = Area.GetOuterArea(boundLineInfo.Locations);
			lines.AddRange(drawer.RenderBoundPolyLine(track, boundLineInfo));

			return lines;
		}

		/// <summary>
		/// Uses the same point selection as RenderTrackLine, but 5 pixels wide, dark and with the
		/// shorter border dash pattern, so it is wider than the 3-pixel fill on every side.
		/// </summary>
		private static IEnumerable<object> RenderTrackLineBorder(ITrackDrawer drawer, TrackViewModel track, TrackPeriodType periodType,int beginIndex, int endIndex, TrackColoringInfo coloringInfo, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			bool isBreak = periodType == TrackPeriodType.Break || periodType == TrackPeriodType.Voltmeter;
			bool isStop = periodType == TrackPeriodType.Parking;

			bool isDashed = isBreak || isStop;

			double[] dashArray = isDashed ? LineBorderDashArray : null;

			var lines = new List<object>();

			var locations = new List<Location>(Math.Max(0, endIndex - beginIndex + 1));
			var points = new List<Point>(locations.Capacity);
			for(int i = beginIndex; i <= endIndex; i++) {
				if(isDashed && i > beginIndex && i < endIndex) {
					continue;
				}
				var locationItem = track.Points[i];
				if(locationItem == null) {
					continue;
				}
				var location = locationItem.Location;
				locations.Add(location);
				points.Add(screenPositions[location]);
			}

			var boundLineInfo = new BoundLineInfo {
				DashArray = dashArray,
				IsDark = true,
				StrokeThickness = 5,
				Locations = locations.ToArray(),
				CornerRadius = LineBorderCornerRadius,
				Points = points.ToArray()
			};
			if(isBreak) {
				boundLineInfo.StrokeColor = BreakLineColor;
			} else {
				boundLineInfo.StrokeColoring = coloringInfo;
			}
			boundLineInfo.OuterRect = Area.GetOuterArea(boundLineInfo.Locations);
			lines.AddRange(drawer.RenderBoundPolyLine(track, boundLineInfo));

			return lines;
		}
		#endregion

		#region Drawing arrows

		/// <summary>
		/// Draws a direction arrow at each pre-selected node, plus a signature when any text part
		/// is enabled. The colour entry is advanced by each node's timestamp by the same rule used
		/// for lines, so nodes must arrive in time order.
		/// </summary>
		private static void DrawTrackNodeSignatures(ITrackDrawer drawer, TrackDrawObject trackDrawObject, TrackViewModel track, ICollection<TrackPoint> points, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			if(trackDrawObject == null) {
				return;
			}
			if(track == null || points == null || points.Count == 0 || screenPositions == null) {
				trackDrawObject.Arrows = new List<object>();
				trackDrawObject.ArrowSignatures = new List<object>();
				return;
			}

			var trackDrawOptions = track.DrawOptions;
			if(trackDrawOptions == null) {
				trackDrawObject.Arrows = new List<object>();
				trackDrawObject.ArrowSignatures = new List<object>();
				return;
			}

			var arrows = new List<object>();
			var arrowSignatures = new List<object>();
			
			int coloringIndex = 0;
			var coloringInfo = trackDrawOptions.Coloring.Length == 0 ? new TrackColoringInfo() : trackDrawOptions.Coloring[coloringIndex];

			foreach(var point in points) {
				while(coloringIndex < (trackDrawOptions.Coloring.Length - 1) && point.Timestamp >= trackDrawOptions.Coloring[coloringIndex + 1].ChangeColorTime) {
					coloringIndex++;
					coloringInfo = trackDrawOptions.Coloring[coloringIndex];
				}

				var location = point.Location;
				var locationScreenPoint = screenPositions[location];
				arrows.AddRange(RenderArrow(drawer, track, point, location, locationScreenPoint, coloringInfo));
				arrowSignatures.AddRange(RenderArrowSignature(drawer, track, trackDrawOptions, point, location, locationScreenPoint, coloringInfo));
			}

			trackDrawObject.Arrows = arrows;
			trackDrawObject.ArrowSignatures = arrowSignatures;
		}
		#endregion

		#region Drawing markers

		/// <summary>
		/// Attaches each marker to the first non-null track point whose timestamp is at or after
		/// the marker's, walking points and markers together once, so markers must be sorted by
		/// time. Example: markers at 10:00 and 10:05 with points at 9:58, 10:01 and 10:07 land on
		/// 10:01 and 10:07. Markers later than the last point are not drawn, and several markers
		/// can share one point.
		/// </summary>
		private static void DrawTrackMarkers(ITrackDrawer drawer, TrackDrawObject trackDrawObject, TrackViewModel track, IList<TrackMarkerInfo> markers, IDictionary<Location, Point /*Screen Point*/> screenPositions) {
			if(trackDrawObject == null) {
				return;
			}
			if(track == null || markers == null || markers.Count == 0 || screenPositions == null) {
				trackDrawObject.Markers = new List<object>();
				return;
			}

			var drawingMarkers = new List<object>();

			// Уже розділили маркери по їх часовим відмітками, необхідно пройтись по всіх маркерах, які прив'язані з точками маршруту
			int markerIndex = 0;
			foreach(var point in track.Points ?? new TrackPoint[0]) {
				if(point == null) {
					continue;
				}
				var location = point.Location;
				for(; markerIndex < markers.Count && point.Timestamp >= markers[markerIndex].Timestamp; markerIndex++) {
					var locationScreenPoint = screenPositions[location];
					drawingMarkers.AddRange(RenderMarker(drawer, track, markers[markerIndex], location, locationScreenPoint));
				}
			}

			trackDrawObject.Markers = drawingMarkers;
		}
		#endregion

		#region Creaters

		/// <summary>
		/// Builds a four-point arrowhead centred on the point. The tip is 13.5 pixels ahead along
		/// the heading, the two rear corners are 13.5 pixels away at ±140 degrees, and a notch sits
		/// 4.725 pixels behind the centre. Screen y grows downward, so heading 0 puts the tip at
		/// (x0, y0 - 13.5), pointing up, and heading 90 points right. A null Angle is drawn as 0.
		/// </summary>
		private static IEnumerable<object> RenderArrow(ITrackDrawer drawer, TrackViewModel track, TrackPoint point, Location location, Point screenPosition, TrackColoringInfo coloringInfo) {
			double angle = (point.Angle ?? 0) - 90; // Сшифт 90 градусов, так как угол в формуле отсчитывается с 0 градусов направленных вправо, но у нас 0 градусов направлены вверх
			double x0 = screenPosition.X; // X координата центра стрелки
			double y0 = screenPosition.Y; // Y координата центра стрелки
			float x1 = (float)(13.5 * Math.Cos(3.141592653589793 * angle / 180.0) + x0); // 13.5 = гипотенуза = длина задней части стрелки
			float y1 = (float)(13.5 * Math.Sin(3.141592653589793 * angle / 180.0) + y0);
			float x2 = (float)(13.5 * Math.Cos(3.141592653589793 * (angle + 140) / 180.0) + x0);
			float y2 = (float)(13.5 * Math.Sin(3.141592653589793 * (angle + 140) / 180.0) + y0);
			float x3 = (float)(-4.725 * Math.Cos(3.141592653589793 * angle / 180.0) + x0); // -4.725 = катет к углу (angle) = отступ от центра стрелки назад, до средней точки задней части стрелки
			float y3 = (float)(-4.725 * Math.Sin(3.141592653589793 * angle / 180.0) + y0);
			float x4 = (float)(13.5 * Math.Cos(3.141592653589793 * (angle - 140) / 180.0) + x0);
			float y4 = (float)(13.5 * Math.Sin(3.141592653589793 * (angle - 140) / 180.0) + y0);
			var arrowPoints = new[] { new Point(x1, y1), new Point(x2, y2), new Point(x3, y3), new Point(x4, y4) };

			// The arrow gets a white 2-pixel border and is filled with the dark variant of the
			// current colouring.
			var arrowInfo = new BoundPolygonInfo {
				Border = new LineInfo {
					StrokeThickness = 2,
					Color = ArrowBorderColor
				},
				FillColoring = coloringInfo,
				FillIsDark = true,
				NodeLocation = location,
				NodePoint = screenPosition,
				Points = arrowPoints
			};

			return drawer.RenderBoundPolygon(track, arrowInfo);
		}

		/// <summary>
		/// Wraps the marker's text and colours in a bold 15-point bordered balloon with a 6-pixel
		/// tail, anchored at the point by its bottom centre.
		/// </summary>
		private static IEnumerable<object> RenderMarker(ITrackDrawer drawer, TrackViewModel track, TrackMarkerInfo marker, Location location, Point screenPosition) {
			var balloonView = new BorderedTextInfo {
				BackgroundColor = marker.BackgroundColor,
				Border = new LineInfo {
					Color = marker.BorderColor,
					CornerRadius = MarkerCornerRadius,
					StrokeThickness = 1
				},
				Font = new FontInfo {
					FontFamily = MarkerFontFamily,
					FontColor = marker.TextColor,
					FontSize = 15,
					IsBold = true
				},
				Margin = MarkerMargin,
				Padding = MarkerPadding,
				TextBlockPadding = MarkerTextBlockPadding,
				Origin = MarkerOrigin,
				Text = marker.Text
			};

			var balloonInfo = new BalloonInfo {
				BalloonBody = balloonView,
				BalloonTailWidth = 6
			};

			var markInfo = new MarkerInfo {
				Marker = balloonInfo,
				Location = location,
				Point = screenPosition
			};

			return drawer.RenderMarker(track, markInfo);
		}

		/// <summary>
		/// Returns nothing when date, time and speed are all hidden. Otherwise all texts are built,
		/// whichever parts are visible, and the track goes to the drawer with them.
		/// </summary>
		private static IEnumerable<object> RenderArrowSignature(ITrackDrawer drawer, TrackViewModel track, TrackDrawOptions trackDrawOptions, TrackPoint point, Location location, Point screenPosition, TrackColoringInfo coloringInfo) {
			if(!track.DrawOptions.IsDateVisible && !track.DrawOptions.IsTimeVisible && !track.DrawOptions.IsSpeedVisible) {
				return new object[0];
			}

			var time = point.Timestamp;
			// Time is split into "HH:mm" and a separate "/ss" part; 14:07:09 gives "14:07" and
			// "/09".
			var timeText = string.Format("{0}:{1}", time.Hour.ToString("00"), time.Minute.ToString("00"));
			var timeText2 = string.Format("/{0}", time.Second.ToString("00"));
			var dateText = time.Date.ToShortDateString();
			// Speed uses the options' format string, or plain "{0}", followed by the unit; a null
			// speed gives an empty text.
			var speedText = point.Speed == null ? string.Empty : string.Format(trackDrawOptions.SpeedFormat ?? "{0}", point.Speed) + " " +
			                                                     Resources.Track_SpeedUnit;
			var baseFont = new FontInfo {
				FontFamily = ArrowSignatureFontFamily,
				FontColor = ArrowSignatureFontColor,
				FontSize = 11,
				IsBold = false
			};

			var boldFont = new FontInfo {
				FontFamily = ArrowSignatureFontFamily,
				FontColor = ArrowSignatureFontColor,
				FontSize = 11,
				IsBold = true
			};
			// The date stays regular, the time is bold only when the date is shown, and the speed
			// is bold unless it is the only part shown.
			var dateFont = baseFont;
			var timeFont = track.DrawOptions.IsDateVisible ? boldFont : baseFont;
			var speedFont = !track.DrawOptions.IsDateVisible && !track.DrawOptions.IsTimeVisible ? baseFont : boldFont;

			var signature = new ArrowSignatureInfo {
				Border = new BoundLineInfo {
					IsDark = true,
					StrokeThickness = 1,
					StrokeColoring = coloringInfo,
					CornerRadius = ArrowSignatureCornerRadius
				},
				Location = location,
				Point = screenPosition,
				BackgroundColor = ArrowSignatureBackgroundColor,
				DateFont = dateFont,
				TimeFont = timeFont,
				SpeedFont = speedFont,
				Margin = ArrowSignatureMargin,
				Padding = ArrowSignaturePadding,
				SpeedText = speedText,
				DateText = dateText,
				TimeText = timeText,
				TimeSecondsText = timeText2,
				SpaceBetweenTextPartsWidth = 1.5
			};

			return drawer.RenderArrowSignature(track, signature);
		}

		/// <summary>
		/// Projects every non-null point's location in one batch call and keys the results by
		/// location. A null batch result gives (0, 0) for every location; if fewer positions come
		/// back, the extra locations get no entry. Repeated locations simply overwrite their entry.
		/// Later code uses the indexer, so every drawn point needs an entry here.
		/// </summary>
		internal static Dictionary<Location, Point> CalculateScreenPositions(IMap map, TrackViewModel track) {
			var result = new Dictionary<Location, Point /*Screen Point*/>();
			if(track == null) {
				return result;
			}

			var locations = new List<Location>((track.Points ?? new TrackPoint[0]).Length);
			foreach(var trackPoint in track.Points ?? new TrackPoint[0]) {
				if(trackPoint == null) {
					continue;
				}
				locations.Add(trackPoint.Location);
			}
			var positions = map.ToScreenCoordinatesBatch(locations, false) ?? new Point[locations.Count];
			for(int i = 0; i < locations.Count && i < positions.Length; i++) {
				result[locations[i]] = positions[i];
			}

			return result;
		}

		/// <summary>
		/// Picks movement points for arrows so their labels do not crowd. A point is kept unless it
		/// lies both within minWidth horizontally and within minHeight vertically of a point
		/// already kept.
		/// </summary>
		public static List<TrackPoint> CalculateSignatureNodes(IMap map, TrackViewModel track, Dictionary<Location, Point /*Screen Point*/> trackNodesScreenPositions) {
			if(track == null || map == null || trackNodesScreenPositions == null) {
				return new List<TrackPoint>();
			}

			var drawOptions = track.DrawOptions;
			if(drawOptions == null) {
				return new List<TrackPoint>();
			}

			int drawParts = 0;
			if(drawOptions.IsDateVisible) {
				drawParts++;
			}
			if(drawOptions.IsTimeVisible) {
				drawParts++;
			}
			if(drawOptions.IsSpeedVisible) {
				drawParts++;
			}

			// The spacing box grows with the number of visible text parts: 70×100 for none or one,
			// 120×100 for two, 120×150 for all three.
			double minHeight = drawParts > 2 ? 150 : 100;
			double minWidth = drawParts > 1 ? 120 : 70;

			var signatureNodes = new List<TrackPoint>();
			var positions = new List<Point /*Screen Point*/>();
			foreach(var point in track.Points ?? new TrackPoint[0]) {
				if(point == null) {
					continue;
				}
				// Skips non-movement points and those slower than 1. A null speed compares false
				// here, so points with no speed are kept.
				if(!point.IsMovement || point.Speed < 1) {
					continue;
				}

				var screenPoint = trackNodesScreenPositions[point.Location];
				bool isOverlapped = false;
				// Kept nodes are scanned from newest to oldest, stopping at the first clash.
				// Example with a 120×100 box: after (0, 0) is kept, (100, 50) is rejected and
				// (130, 50) is kept.
				for(int i = signatureNodes.Count - 1; i >= 0; i--) {
					var anotherScreenPoint = positions[i];
					if(Math.Abs(screenPoint.X - anotherScreenPoint.X) < minWidth &&
						Math.Abs(screenPoint.Y - anotherScreenPoint.Y) < minHeight) {
						isOverlapped = true;
						break;
					}
				}

				if(isOverlapped) {
					continue;
				}

				signatureNodes.Add(point);
				positions.Add(screenPoint);
			}

			return signatureNodes;
		}
		#endregion
	}
}
