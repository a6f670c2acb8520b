/*
 * Turns unit and group layer items into drawing descriptions (UnitInfo, GroupInfo) and hands them
 * to an IUnitDrawer, which builds or updates a LayerDrawObject. Fonts, colors, paddings and icons
 * are built once in the static constructor and shared by every call. Each public entry point uses
 * the same guard: a null draw object gives null, a null drawer gives the draw object back
 * unchanged, and otherwise the drawer's result is returned. GetUnitInfo picks an icon from the
 * moving and selected state and adds a name label. GetGroupInfo builds a polygon, icon, count
 * label and enclosing rectangle, and writes the rectangle size back onto the group item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Scout.Explorer.Modules.Units.Layer.Data;
using Scout.Explorer.Modules.Units.Grouping;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Explorer.Modules.Units.Layer
{
    internal static class UnitDrawHelper
    {
        #region fields

        /// <summary>
        /// Shared by all three FontInfo instances below, so changing it restyles both unit and
        /// group labels.
        /// </summary>
        private static readonly FontFamily FontFamily = new FontFamily("Verdana");

        #region unit signature

        /// <summary>
        /// Set up with the same values as SignatureSelectedFont, so a selected unit's label differs
        /// only by its background color.
        /// </summary>
        private static readonly FontInfo SignatureFont;
        private static readonly FontInfo SignatureSelectedFont;
        /// <summary>
        /// Same (0.5, 0.0) origin as the pin image and the group signature.
        /// </summary>
        private static readonly Point SignatureOrigin;
        private static readonly Color SignatureBackgroundColor;
        private static readonly Color SignatureBackgroundSelectedColor;
        private static readonly Color SignatureBorderColor;
        private static readonly Color SignatureBorderSlectedColor;
        private static readonly CornerRadius SignatureBorderCornerRadius;
        /// <summary>
        /// Left empty and shared by unit and group label borders, unlike the {3, 3} array that
        /// GetGroupInfo builds for the group polygon outline.
        /// </summary>
        private static readonly double[] SignatureBorderStrokeDashArray;
        private static readonly Thickness SignaturePadding;
        private static readonly Thickness SignatureTextBlockPadding;

        /// <summary>
        /// Attached as the signature's status image only for tracked units.
        /// </summary>
        private static readonly ImageInfo PinImage;

        #endregion

        #region group icon
        /// <summary>
        /// GetGroupInfo reads Size, Origin, Margin and Uri from this; from the selected variant
        /// only the Uri is used.
        /// </summary>
        private static readonly ImageInfo GroupImageInfo;
        private static readonly ImageInfo GroupImageSelectedInfo;
        #endregion

        #region group signature
        private static readonly Color GroupSignatureColor;
        private static readonly FontInfo GroupSignatureFont;
        private static readonly Point GroupSignatureOrigin;
        private static readonly Thickness GroupSignaturePadding;
        private static readonly Thickness GroupSignatureTextBlockPadding;
        #endregion


        /// <summary>
        /// Fill for both the group polygon and its enclosing rectangle;
        /// GroupEnclosingRectangleColor draws both of their outlines.
        /// </summary>
        private static readonly Color GroupBackGroundColor;
        private static readonly Color GroupEnclosingRectangleColor;
        private static readonly Color GroupSignatureBackgroundColor;
        private static readonly Color GroupSignatureSelectedBackgroundColor;

        #endregion

        #region constructor
        /// <summary>
        /// Runs once before the first member access, so every readonly style field is ready before
        /// any draw call.
        /// </summary>
        static UnitDrawHelper()
        {
                        
            #region signature
            SignatureFont = new FontInfo
            {
                FontFamily = FontFamily,
                IsBold = true,
                FontColor = Colors.Black,
                FontSize = 10
            };

            SignatureSelectedFont = new FontInfo
            {
                FontFamily = FontFamily,
                IsBold = true,
                FontColor = Colors.Black,
                FontSize = 10
            };

            #region pin
            // A WPF pack-style relative URI that points to an image resource compiled into the
            // units module assembly.
            PinImage = new ImageInfo
            {
                Uri = new Uri("/Scout.Explorer.Modules.Units;component/Layer/Images/avl_pin_fat3.png", UriKind.Relative),
                Origin = new Point(0.5, 0.0),
                Size = new Size(16, 16),
            };
            #endregion

            SignatureOrigin = new Point(0.5, 0.0);
            SignatureBackgroundColor = Colors.White;
            SignatureBackgroundSelectedColor = Color.FromArgb(255, 0xFF, 0xBE, 0x00);
            SignatureBorderColor = Colors.Black;
            SignatureBorderSlectedColor = Colors.Black;
            SignatureBorderCornerRadius = new CornerRadius(3);
            // Zero-length array rather than null, so consumers of LineInfo.DashArray always get an
            // array.
            SignatureBorderStrokeDashArray = new double[0];
            SignaturePadding = new Thickness(2, 1, 2, 1);
            SignatureTextBlockPadding = new Thickness(8, 0, 8, 0);
            #endregion

            #region group

            #region ImageInfo
            // Its Margin is not copied into the per-group image; GetGroupInfo adds Left and Top to
            // the group's screen center instead.
            GroupImageInfo = new ImageInfo
            {
                Uri = new Uri("/Scout.Explorer.Modules.Units;component/Layer/Images/avl_multi2.png", UriKind.Relative),
                Origin = new Point(0.5, 0.5),
                Margin = new Thickness(1, 1, 1, 1),
                Size = new Size(36, 36)
            };

            GroupImageSelectedInfo = new ImageInfo
            {
                Uri = new Uri("/Scout.Explorer.Modules.Units;component/Layer/Images/avl_multi2_selected.png", UriKind.Relative),
                Origin = new Point(0.5, 0.5),
                Margin = new Thickness(1, 1, 1, 1),
                Size = new Size(36, 36)
            };
            #endregion 

            #region group signature
            // Used as the font color of the group count label.
            GroupSignatureColor = Color.FromArgb(255, 96, 53, 53);
            GroupSignatureFont = new FontInfo
            {
                FontFamily = FontFamily,
                IsBold = true,
                FontColor = GroupSignatureColor,
                FontSize = 10
            };
            GroupSignatureOrigin = new Point(0.5, 0.0);
            GroupSignaturePadding = new Thickness(3, 1, 4, 1);
            GroupSignatureTextBlockPadding = new Thickness(8, 0, 8, 0);
            #endregion

            // Both the polygon background and the enclosing rectangle background use this color.
            GroupBackGroundColor = Color.FromArgb(255, 0x96, 0xae, 0xbe);
            GroupEnclosingRectangleColor = Color.FromArgb(255, 0x79, 0x89, 0x92);
            GroupSignatureBackgroundColor = Color.FromArgb(255, 0xEB, 0xF6, 0xFD);
            GroupSignatureSelectedBackgroundColor = Color.FromArgb(255, 0xFF, 0x6d, 0x00);
            #endregion
        }
        #endregion
        #region unit methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject AddUnit(IUnitDrawer unitDrawer, LayerDrawObject unitsDrawObject, UnitLayerItem unitItem)
        {
            // A missing draw object yields null and a missing drawer leaves the object untouched.
            // Callers can store the result back without checking which case applied.
            if (unitsDrawObject == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return unitsDrawObject;
            }

            var unit = GetUnitInfo(unitItem);
            unitDrawer.AddUnit(unitsDrawObject, unit);
            return unitsDrawObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject AddUnitInfobox(IUnitDrawer unitDrawer, LayerDrawObject unitsDrawObject, UnitInfoboxItem unitInfobox)
        {
            if (unitsDrawObject == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return unitsDrawObject;
            }

            // The infobox item goes to the drawer as is; no conversion happens here.
            unitDrawer.DrawInfobox(unitsDrawObject, unitInfobox);
            return unitsDrawObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject RemoveUnit(IUnitDrawer unitDrawer, LayerDrawObject unitsDrawObject, UnitLayerItem uniteItem)
        {
            if (unitsDrawObject == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return unitsDrawObject;
            }

            // Only the unit id is passed; the drawer finds what to remove by that id.
            unitDrawer.RemoveUnit(unitsDrawObject, uniteItem.UnitId);
            return unitsDrawObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject RemoveUnitInfobox(IUnitDrawer unitDrawer, LayerDrawObject unitsDrawObject)
        {
            if (unitsDrawObject == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return unitsDrawObject;
            }

            unitDrawer.RemoveInfobox(unitsDrawObject);
            return unitsDrawObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject PrepareResizeLayer(IUnitDrawer unitDrawer, LayerDrawObject unitItem)
        {
            if (unitItem == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return unitItem;
            }

            return unitDrawer.PrepareRedrawUnits(unitItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject ResizeLayer(IUnitDrawer unitDrawer, LayerDrawObject layerDrawObject, IEnumerable<GroupLayerItem> groupItems)
        {
            if (layerDrawObject == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return layerDrawObject;
            }

            // Select is lazy, so GetGroupInfo runs only when the drawer enumerates the sequence,
            // and again on each enumeration. Every run writes the rendered rectangle size onto the
            // group items. Groups with no Group or no outer area appear as null entries.
            return unitDrawer.RedrawUnits(
                layerDrawObject,
                groupItems.Select(groupItem => GetGroupInfo(groupItem)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject RefreshLayer(IUnitDrawer unitDrawer, LayerDrawObject layerDrawObject)
        {
            if (layerDrawObject == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return layerDrawObject;
            }

            return unitDrawer.RefreshUnits(layerDrawObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject DrawLayer(IUnitDrawer unitDrawer, IEnumerable<UnitLayerItem> unitItems, IEnumerable<GroupLayerItem> groupItems)
        {
            if (unitDrawer == null)
            {
                return null;
            }

            if (unitItems == null)
            {
                return null;
            }

            // Both sequences are lazy projections evaluated by the drawer; a null unit item or
            // item without Unit becomes a null UnitInfo entry.
            return unitDrawer.DrawUnits(
                unitItems.Select(unitItem => GetUnitInfo(unitItem)), 
                groupItems.Select(groupItem => GetGroupInfo(groupItem)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject RemoveLayer(IUnitDrawer unitDrawer, LayerDrawObject layerDrawObject)
        {
            if (layerDrawObject == null)
            {
                return null;
            }

            if (unitDrawer == null)
            {
                return layerDrawObject;
            }

            return unitDrawer.RemoveUnits(layerDrawObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LayerDrawObject RedrawUnit(IUnitDrawer unitDrawer, LayerDrawObject layerDrawObject, UnitLayerItem unit, bool? isMoving = null)
        {
            if (layerDrawObject == null)
            {
                return null;
            }

            if ((unitDrawer == null) || (unit == null))
            {
                return layerDrawObject;
            }

            var unitInfo = GetUnitInfo(unit, isMoving);
            return unitDrawer.RedrawUnit(layerDrawObject, unitInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static UnitInfo GetUnitInfo(UnitLayerItem unitItem)
        {
            return GetUnitInfo(unitItem, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static UnitInfo GetUnitInfo(UnitLayerItem unitItem, bool? fixedIsMoving)
        {
            // Null is returned when there is no item or it carries no Unit, since the icon set and
            // name come from Unit.
            if ((unitItem == null) || (unitItem.Unit == null))
            {
                return null;
            }

            var isSelected = unitItem.IsSelected;
            var isMoving = fixedIsMoving ?? ((unitItem.Animation != null) ? unitItem.Animation.GetAnimationIsMovingStartValue() : unitItem.IsMoving);
            ImageInfo image = isMoving
                ? (isSelected ? unitItem.Unit.UnitIconSet.MovingSelectedIcon : unitItem.Unit.UnitIconSet.MovingIcon)
                : (isSelected ? unitItem.Unit.UnitIconSet.StoppedSelectedIcon : unitItem.Unit.UnitIconSet.StoppedIcon);
            // Rotation uses the item's own IsMoving, not the resolved value. When animating, the
            // angle comes from the animation via UseAnimationAngle instead.
            if ((unitItem.Animation == null) && unitItem.IsMoving)
            {
                image.Angle = unitItem.Unit.Direction;
            }

            var unit = new UnitInfo
            {
                Id = unitItem.UnitId,
                IsSelected = isSelected,
                UnitImage = image,
                Location = unitItem.Location,
                Animation = unitItem.Animation,
                UseAnimationAngle = isMoving
            };

            // The label shows the unit name and swaps font, background and border color by
            // selection. With the current fields only the background visibly changes, to the
            // orange-yellow selected color.
            var unitText = new BorderedTextInfo
            {
                Font =  isSelected ? SignatureSelectedFont : SignatureFont,
                Text = unitItem.Unit.Name,
                Origin = SignatureOrigin,
                BackgroundColor = isSelected ? SignatureBackgroundSelectedColor : SignatureBackgroundColor,
                Border = new LineInfo
                {
                    Color = isSelected ? SignatureBorderSlectedColor : SignatureBorderColor,
                    CornerRadius = SignatureBorderCornerRadius,
                    DashArray = SignatureBorderStrokeDashArray,
                    StrokeThickness = 1,
                },
                Padding = SignaturePadding,
                TextBlockPadding = SignatureTextBlockPadding,
                Margin = new Thickness(0, 3, 0, 0),
            };

            var signature = new UnitSignatureInfo
            {
                Text = unitText,
            };

            // Only tracked units get a pin status image next to their label; others have no
            // StatusImage.
            if (unitItem.IsTracked)
            {
                var imageInfo = PinImage;
                imageInfo.Margin = new Thickness(0, 3, 0, 0);
                signature.StatusImage = imageInfo;
            }

            unit.Signature = signature;
            return unit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size GetUnitRenderSize(UnitViewModel unit)
        {
            if (unit == null)
            {
                return Size.Empty;
            }

            var unitImage = unit.CurrentIcon;
            if (!unitImage.Size.HasValue)
            {
                return Size.Empty;
            }

            return unitImage.Size.Value;
        }
        #endregion unit methods

        #region group methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GroupInfo GetGroupInfo(GroupLayerItem groupItem)
        {
            if (groupItem == null)
            {
                return null;
            }

            var group = groupItem.Group;
            if (group == null)
            {
                return null;
            }

            // Screen center shifted by the icon margin. Example: center (100, 200) with margin 1
            // gives (101, 201), used below as the left and top offset for icon and label.
            double x = GroupImageInfo.Margin.Left + group.ScreenCenter.X;
            double y = GroupImageInfo.Margin.Top + group.ScreenCenter.Y;

            // A new ImageInfo per group, so the selected and unselected URIs can differ per call
            // without touching the shared static icons.
            var groupImage = new ImageInfo
            {
                Size = GroupImageInfo.Size,
                Origin = GroupImageInfo.Origin,
                Uri = group.IsSelected
                                    ? GroupImageSelectedInfo.Uri
                                    : GroupImageInfo.Uri
            };

            var GroupText = new BorderedTextInfo
            {
                Font = GroupSignatureFont,
                Text = group.Items.Length.ToString(CultureInfo.InvariantCulture),
                Origin = GroupSignatureOrigin,
                Padding = GroupSignaturePadding,
                TextBlockPadding = GroupSignatureTextBlockPadding,
                Margin = new Thickness(0, 1, 0, 0),
                BackgroundColor = group.IsSelected ? GroupSignatureSelectedBackgroundColor : GroupSignatureBackgroundColor,
                Border = new LineInfo
                {
                    Color = SignatureBorderColor,
                    CornerRadius = SignatureBorderCornerRadius,
                    DashArray = SignatureBorderStrokeDashArray,
                    StrokeThickness = 1
                }
            };
            
            #region PolygonInfo

            // Dashed outline, 3 on and 3 off, 2 thick, around the group's area polygon.
            var border = new LineInfo
            {
                Color = GroupEnclosingRectangleColor,
                DashArray = new double[] { 3, 3 },
                StrokeThickness = 2,
            };

            // ToArray takes a snapshot of the screen and geo points, so later changes to the
            // group's sequences do not alter this polygon.
            var polygon = new PolygonInfo
            {
                Points = group.ScreenPoints.ToArray(),
                Locations = group.GeoPoints.ToArray(),
                BackgroundOpacity = 0.70,
                BackgroundColor = GroupBackGroundColor,
                Border = border
            };
            
            #endregion PolygonInfo

            var enclosingRectangleBorder = new LineInfo
            {
                Color = GroupEnclosingRectangleColor,
                StrokeThickness = 1
            };

            var imageAndSignatureMargin = new Thickness(x, y, 0, 0);
            var rectangleMargin = new Thickness(0, 5, 0, 0);

            // Fixed 52 by 45 box anchored at the group center in both geo and screen coordinates,
            // pushed 5 down by its margin.
            var enclosingRectangle = new RectangleInfo
            {
                RectangleLocation = group.GeoCenter,
                RectanglePoint = group.ScreenCenter,
                BackgroundColor = GroupBackGroundColor,
                Border = enclosingRectangleBorder,
                Height = 45,
                Width = 52,
                Margin = rectangleMargin,
            };

            // The group area is derived from its geo points; without one the group is not drawn at
            // all and null is returned.
            var area = Area.GetOuterArea(group.GeoPoints);
            if (!area.HasValue)
            {
                return null;
            }

            var groupInfo = new GroupInfo
            {
                Id = groupItem.Id,
                Area = area.Value,
                AreaLocations = group.GeoPoints,
                GroupPolygon = polygon,
                GroupImage = groupImage,
                CenterLocation = group.GeoCenter,
                Text = GroupText,
                ImageAndSignatureMargin = imageAndSignatureMargin,
                EnclosingRectangle = enclosingRectangle,
            };

            // GroupImageInfo is given a Size in the static constructor, so this branch is taken
            // for every group that reaches this point.
            if (GroupImageInfo.Size.HasValue)
            {
                // Must match the Width 52 and Height 45 given to enclosingRectangle above; the
                // item keeps these for later use outside this helper.
                groupItem.RenderedEnclosingRectangleSize = new Size(52, 45);
                groupItem.RenderedEnclosingRectangleMargin = rectangleMargin;
            }

            return groupInfo;
        }
        #endregion
    }
}
