/*
 * Builds the drawable icon sets that units are shown with, from built-in images packed as
 * resources and from user icons held in IconsSetting. GetDefaultIcons expands each name in
 * IconNames into four images, and CreateDefaultIconSet takes four consecutive ones as a set, so a
 * name's position in that list fixes every built-in index. GetCustomIconSets decodes stored sets,
 * where a negative icon index selects a built-in image and a non-negative one a custom image.
 * GetIconSets returns the built-in sets first, then the custom ones, all at the requested size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Properties;

namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    public static class UnitIconSetHelper
    {
        #region Constants

        /// <summary>
        /// Appended to a base name to get the selected variant: blue gives blue.png stopped and
        /// blueAkt.png stopped and selected.
        /// </summary>
        private const string ActiveIconPrefix = "Akt";
        /// <summary>
        /// Appended to get the moving variant; MoveActiveIconPrefix gives moving and selected. For
        /// blue that is blueinmov and blueinmovAkt.
        /// </summary>
        private const string MoveIconPrefix = "inmov";
        private const string MoveActiveIconPrefix = "inmovAkt";
        /// <summary>
        /// {0} is the size folder, 32, 64 or 128, and {1} the file name, so a 64x64 moving blue
        /// icon is Images/Cars/64/blueinmov.png.
        /// </summary>
        private const String DefaultKeyTemplate = "/Scout.Plugins.Core.Client;component/Images/Cars/{0}/{1}.png";

        #endregion

        #region Static fields

        /// <summary>
        /// Order matters. The name at position p yields built-in icons 4p to 4p+3, the default sets
        /// take them at those offsets, and stored negative indexes refer to them. Inserting or
        /// reordering names therefore shifts every later set and changes which image saved custom
        /// sets show. The 36 names give 144 built-in icons.
        /// </summary>
        private static readonly List<String> IconNames =
            new List<String>
            {
                "blue", 
                "red", 
                "black",
                "truck01",
                "truck03",
                "truck02",
                "03", 
                "autokran", 
                "autovoz", 
                "bort", 
                "buldoz", 
                "bus", 
                "bus01",
                "gazel",
                "eksk", 
                "lesovoz", 
                "man", 
                "pogruz", 
                "pozhar", 
                "samolet", 
                "samosval", 
                "taxi", 
                "toplivo", 
                "tyagach", 
                "vertolet", 
                "yacht01",
                "yacht03",
                "yacht02",
                "tractor",
                "pogruzSklad",
                "belaz",
                "comb",
                "dizel",
                "katok",
                "teplo",
                "topl"
            };

        #region defaults iconsets ids

        /// <summary>
        /// Shares UnitIconSet.DefaultIconSetId, so both the first built-in set and
        /// GetDefaultIconSet carry that id.
        /// </summary>
        private static readonly Guid AutoBlueIconSetId = UnitIconSet.DefaultIconSetId; // not change
        /// <summary>
        /// Maps such as UnitIconSetMap store set ids, so each built-in id must stay fixed and
        /// distinct for saved assignments to find their set.
        /// </summary>
        private static readonly Guid AutoRedIconSetId = new Guid("258FCA5F-CF0F-4E1D-9736-289E6EAE4714");
        private static readonly Guid AutoBlackIconSetId = new Guid("87d19f97-f73c-4638-9d46-6ce2f2e47bf1");
        private static readonly Guid TruckBlueIconSetId = new Guid("3f3fcb6e-29da-4e09-b265-b7bd36bddf1f");
        private static readonly Guid TruckRedIconSetId = new Guid("b370ffe1-e5e6-411d-946d-bea98b4b8a7a");
        private static readonly Guid TruckBlackIconSetId = new Guid("77644c1c-6773-4649-ba4a-b27be8c9808e");
        private static readonly Guid Car03IconSetId = new Guid("dbec8cd9-0074-49aa-aa68-aeed67117e89");
        private static readonly Guid AutocranIconSetId = new Guid("a7e496f4-7827-4309-933d-035eb5d75189");
        private static readonly Guid AutovozIconSetId = new Guid("f9f569b7-86eb-4000-b44f-1b7b9bafdbc3");
        private static readonly Guid BortIconSetId = new Guid("CD4865F6-6811-4C2B-A905-75E8FF20ED52");
        private static readonly Guid BuldozerIconSetId = new Guid("37baf270-37af-4b7f-b16c-37d6a905049b");
        private static readonly Guid Bus01IconSetId = new Guid("EAEBE802-4F0F-4300-8EC5-A4FB28B07AED");
        private static readonly Guid Bus02IconSetId = new Guid("1132d8d8-a53c-431a-9a05-873caedeca71");
        private static readonly Guid Bus03IconSetId = new Guid("21e1dee4-8d50-4d9f-ac8c-cf8ebd765d2b");
        private static readonly Guid EkskIconSetId = new Guid("930d0d5f-3968-463e-be4c-84c342f1d73f");
        private static readonly Guid LesovozIconSetId = new Guid("c621d485-6900-4dba-a1dd-e004f13009e3");
        private static readonly Guid ManIconSetId = new Guid("6d378698-d6b3-4cf7-ac4c-b1d4795e95cd");
        private static readonly Guid PogruzIconSetId = new Guid("9d8bcb40-6110-4a4e-a382-9fa7c20c2c73");
        private static readonly Guid PozharIconSetId = new Guid("189f15f6-b715-424e-a498-434dacf14bc5");
        private static readonly Guid SamoletIconSetId = new Guid("3D414B29-EE5F-44D6-9782-A1E85DB167D5");
        private static readonly Guid SamosvalIconSetId = new Guid("696DB091-1D8E-4EF6-90A0-C932F81BAF1D");
        private static readonly Guid TaxiIconSetId = new Guid("6c3e5fc8-0c84-481c-ab59-8cd82e0666fd");
        private static readonly Guid ToplivoIconSetId = new Guid("C30736F2-ABEA-4A7D-8B5E-478EB8AA7E6B");
        private static readonly Guid TyagachIconSetId = new Guid("58f68ece-853a-4c93-8293-fe57233bf458");
        private static readonly Guid VertoletIconSetId = new Guid("5b4bc78d-9c7e-464f-a981-48403af7eb7d");
        private static readonly Guid Yacht01IconSetId = new Guid("47E87A1B-EBB6-46D0-8732-31519C897AE6");
        private static readonly Guid Yacht02IconSetId = new Guid("07BB54AD-0B8B-4D58-ABCF-7159678A35F1");
        private static readonly Guid Yacht03IconSetId = new Guid("F7B6D3E9-FE6C-4E19-9335-A445FDC4D28D");
        private static readonly Guid TractorIconSetId = new Guid("9FF2ED33-C2B4-4CC4-B3FA-B9F823E160B5");
        private static readonly Guid PogruzSkladIconSetId = new Guid("61B509FF-3914-497A-9071-421E8B9F70E3");
        private static readonly Guid BelazIconSetId = new Guid("827F9C68-E5B5-44A4-B585-D53B73F4B540");
        private static readonly Guid CombIconSetId = new Guid("3F2FA5AA-ADEF-42ED-AD3C-B374A27F17B2");
        private static readonly Guid DizelIconSetId = new Guid("1D1B3E73-525D-40D0-989D-F4B4C373F449");
        private static readonly Guid KatokIconSetId = new Guid("69C06153-78D0-426D-95B8-FF2FFAEBDAE7");
        private static readonly Guid TeploIconSetId = new Guid("17DF5A79-25C7-4D48-8D6B-D9C35D81DD68");
        private static readonly Guid ToplIconSetId = new Guid("67B5CC46-E111-4963-A6DD-EEDD88D85678");

        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// Built-in sets come first, then custom ones, all at iconSize. A null or empty setting
        /// yields only the built-in sets.
        /// </summary>
        public static List<UnitIconSet> GetIconSets(IconsSetting iconsSetting, IconSize iconSize)
        {
            var result = new List<UnitIconSet>();
            result.AddRange(GetDefaultIconSets(iconSize));
            result.AddRange(GetCustomIconSets(iconsSetting, iconSize));
            return result;
        }

        public static IEnumerable<UnitIconSet> GetCustomIconSets(IconsSetting iconsSetting, IconSize iconSize)
        {
            if (iconsSetting == null || iconsSetting.UnitIconSets == null || iconsSetting.UnitIconSets.Length == 0)
            {
                // A new empty list rather than null, so GetIconSets can AddRange it directly.
                return new List<UnitIconSet>();
            }

            // Loaded once here to serve every negative index below.
            var defaultIcons = GetDefaultIcons(iconSize);

            var imageInfos = new List<ImageInfo>();
            if (iconsSetting.CustomIcons != null)
            {
                // Each custom icon gets its array position as its key: "0", "1" and so on. An icon
                // that fails to load is logged and not added.
                for (int i = 0; i < iconsSetting.CustomIcons.Length; i++)
                {
                    try
                    {
                        // InvariantCulture keeps the key digits the same whatever the user's
                        // locale.
                        string key = i.ToString(CultureInfo.InvariantCulture);
                        var imageInfo = CreateImageInfo(iconsSetting.CustomIcons[i], key);
                        imageInfos.Add(imageInfo);
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.Error(ex);
                    }
                }
            }

            var result = new List<UnitIconSet>();
            foreach (var unitIconsItem in iconsSetting.UnitIconSets)
            {
                // An index outside the loaded icons throws in the list indexer; the error is
                // logged and only that set is dropped.
                try
                {
                    // How an index resolves: MovingIcon 2 takes the third custom icon, -1 takes
                    // built-in icon 0, and -6 takes built-in icon 5, the moving selected image of
                    // the second name. IsDefault false marks the set as custom.
                    var unitIconSet = new UnitIconSet
                    {
                        Id = unitIconsItem.Id,
                        Name = unitIconsItem.Name,
                        IsDefault = false,

                        MovingIcon = unitIconsItem.MovingIcon > -1
                            ? imageInfos[unitIconsItem.MovingIcon]
                            : defaultIcons[CalcPositiveIndex(unitIconsItem.MovingIcon)],
                        MovingSelectedIcon = unitIconsItem.MovingSelectedIcon > -1
                            ? imageInfos[unitIconsItem.MovingSelectedIcon]
                            : defaultIcons[CalcPositiveIndex(unitIconsItem.MovingSelectedIcon)],
                        StoppedIcon = unitIconsItem.StoppedIcon > -1
                            ? imageInfos[unitIconsItem.StoppedIcon]
                            : defaultIcons[CalcPositiveIndex(unitIconsItem.StoppedIcon)],
                        StoppedSelectedIcon = unitIconsItem.StoppedSelectedIcon > -1
                            ? imageInfos[unitIconsItem.StoppedSelectedIcon]
                            : defaultIcons[CalcPositiveIndex(unitIconsItem.StoppedSelectedIcon)]
                    };

                    result.Add(unitIconSet);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.Error(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// All 144 built-in icons are built at the requested size, then grouped into sets.
        /// </summary>
        public static IEnumerable<UnitIconSet> GetDefaultIconSets(IconSize iconSize)
        {
            var defaultIcons = GetDefaultIcons(iconSize);

            // Offsets step by four, one per name in IconNames: 0 uses blue's icons, 12 the fourth
            // name, truck01, and 140 the last, topl, giving 36 sets in all.
            return new List<UnitIconSet>
            {
                CreateDefaultIconSet(AutoBlueIconSetId, Resources.UnitIconSetHelper_AutoBlueText, defaultIcons, 0),
                CreateDefaultIconSet(AutoRedIconSetId, Resources.UnitIconSetHelper_AutoRedText, defaultIcons, 4),
                CreateDefaultIconSet(AutoBlackIconSetId, Resources.UnitIconSetHelper_AutoBlackText, defaultIcons, 8),
                CreateDefaultIconSet(TruckBlueIconSetId, Resources.UnitIconSetHelper_TruckBlueText, defaultIcons, 12),
                CreateDefaultIconSet(TruckRedIconSetId, Resources.UnitIconSetHelper_TruckRedText, defaultIcons, 16),
                CreateDefaultIconSet(TruckBlackIconSetId, Resources.UnitIconSetHelper_TruckBlackText, defaultIcons, 20),
                CreateDefaultIconSet(Car03IconSetId, Resources.UnitIconSetHelper_Car03Text, defaultIcons, 24),
                CreateDefaultIconSet(AutocranIconSetId, Resources.UnitIconSetHelper_AutocranText, defaultIcons, 28),
                CreateDefaultIconSet(AutovozIconSetId, Resources.UnitIconSetHelper_AutovozText, defaultIcons, 32),
                CreateDefaultIconSet(BortIconSetId, Resources.UnitIconSetHelper_BortText, defaultIcons, 36),
                CreateDefaultIconSet(BuldozerIconSetId, Resources.UnitIconSetHelper_BuldozerText, defaultIcons, 40),
                CreateDefaultIconSet(Bus01IconSetId, Resources.UnitIconSetHelper_Bus01Text, defaultIcons, 44),
                CreateDefaultIconSet(Bus02IconSetId, Resources.UnitIconSetHelper_Bus02Text, defaultIcons, 48),
                CreateDefaultIconSet(Bus03IconSetId, Resources.UnitIconSetHelper_Bus03Text, defaultIcons, 52),
                CreateDefaultIconSet(EkskIconSetId, Resources.UnitIconSetHelper_EkskText, defaultIcons, 56),
                CreateDefaultIconSet(LesovozIconSetId, Resources.UnitIconSetHelper_LesovozText, defaultIcons, 60),
                CreateDefaultIconSet(ManIconSetId, Resources.UnitIconSetHelper_ManText, defaultIcons, 64),
                CreateDefaultIconSet(PogruzIconSetId, Resources.UnitIconSetHelper_PogruzText, defaultIcons, 68),
                CreateDefaultIconSet(PozharIconSetId, Resources.UnitIconSetHelper_PozharText, defaultIcons, 72),
                CreateDefaultIconSet(SamoletIconSetId, Resources.UnitIconSetHelper_SamoletText, defaultIcons, 76),
                CreateDefaultIconSet(SamosvalIconSetId, Resources.UnitIconSetHelper_SamosvalText, defaultIcons, 80),
                CreateDefaultIconSet(TaxiIconSetId, Resources.UnitIconSetHelper_TaxiText, defaultIcons, 84),
                CreateDefaultIconSet(ToplivoIconSetId, Resources.UnitIconSetHelper_ToplivozapravText, defaultIcons, 88),
                CreateDefaultIconSet(TyagachIconSetId, Resources.UnitIconSetHelper_TyagachText, defaultIcons, 92),
                CreateDefaultIconSet(VertoletIconSetId, Resources.UnitIconSetHelper_VertoletText, defaultIcons, 96),
                CreateDefaultIconSet(Yacht01IconSetId, Resources.UnitIconSetHelper_Yacht01Text, defaultIcons, 100),
                CreateDefaultIconSet(Yacht02IconSetId, Resources.UnitIconSetHelper_Yacht02Text, defaultIcons, 104),
                CreateDefaultIconSet(Yacht03IconSetId, Resources.UnitIconSetHelper_Yacht03Text, defaultIcons, 108),
                CreateDefaultIconSet(TractorIconSetId, Resources.UnitIconSetHelper_TractorText, defaultIcons, 112),
                CreateDefaultIconSet(PogruzSkladIconSetId, Resources.UnitIconSetHelper_PogruzSkladText, defaultIcons, 116),
                CreateDefaultIconSet(BelazIconSetId, Resources.UnitIconSetHelper_BelazText, defaultIcons, 120),
                CreateDefaultIconSet(CombIconSetId, Resources.UnitIconSetHelper_CombText, defaultIcons, 124),
                CreateDefaultIconSet(DizelIconSetId, Resources.UnitIconSetHelper_DizelText, defaultIcons, 128),
                CreateDefaultIconSet(KatokIconSetId, Resources.UnitIconSetHelper_KatokText, defaultIcons, 132),
                CreateDefaultIconSet(TeploIconSetId, Resources.UnitIconSetHelper_TeplovozText, defaultIcons, 136), 
                CreateDefaultIconSet(ToplIconSetId, Resources.UnitIconSetHelper_ToplEmkText, defaultIcons, 140)
            };
        }

        /// <summary>
        /// The built-in sets at the smallest size, 32x32, as the settings lists show them.
        /// </summary>
        public static IEnumerable<UnitIconSet> GetDefaultIconSets()
        {
            return GetDefaultIconSets(IconSize.s32x32);
        }

        /// <summary>
        /// Only the first built-in set, at offset 0, but all 144 icons are still built to get it.
        /// </summary>
        public static UnitIconSet GetDefaultIconSet(IconSize iconSize)
        {
            var defaultIcons = GetDefaultIcons(iconSize);

            return CreateDefaultIconSet(AutoBlueIconSetId, Resources.UnitIconSetHelper_AutoBlueText,
                                       defaultIcons, 0);
        }

        /// <summary>
        /// index must be a multiple of four inside the list. The four consecutive icons map in the
        /// order GetDefaultIcons adds them: moving, moving selected, stopped, stopped selected.
        /// </summary>
        private static UnitIconSet CreateDefaultIconSet(Guid id, String name, IList<ImageInfo> defaultIcons, int index)
        {
            return new UnitIconSet
            {
                Id = id,
                Name = name,
                IsDefault = true,
                MovingIcon = defaultIcons[index],
                MovingSelectedIcon = defaultIcons[index + 1],
                StoppedIcon = defaultIcons[index + 2],
                StoppedSelectedIcon = defaultIcons[index + 3],
            };
        }

        /// <summary>
        /// The built-in icons at the smallest size, 32x32, as the settings lists show them.
        /// </summary>
        public static List<ImageInfo> GetDefaultIcons()
        {
            return GetDefaultIcons(IconSize.s32x32);
        }

        public static List<ImageInfo> GetDefaultIcons(IconSize iconSize)
        {
            var defaultIcons = new List<ImageInfo>();

            // Four images per name, in the order CreateDefaultIconSet and stored negative indexes
            // expect; changing this order changes every set.
            foreach (string item in IconNames)
            {
                defaultIcons.Add(GetDefaultIcon(item + MoveIconPrefix, true, iconSize));
                defaultIcons.Add(GetDefaultIcon(item + MoveActiveIconPrefix, true, iconSize));
                defaultIcons.Add(GetDefaultIcon(item, false, iconSize));
                defaultIcons.Add(GetDefaultIcon(item + ActiveIconPrefix, false, iconSize));
            }

            return defaultIcons;
        }

        private static ImageInfo GetDefaultIcon(String fileName, Boolean isInMove, IconSize iconSize)
        {
            var imageInfo = new ImageInfo
            {
                Origin = new Point(0.5, 0.5)
            };
            string imageType;

            // Moving images get a larger box than stopped ones. At 32x32 that is 48 against 32; at
            // 64x64 and 128x128 moving images are twice the stopped size, 128 and 256. An unknown
            // size is treated as 32x32.
            switch (iconSize)
            {
                case IconSize.s32x32:
                    imageType = "32";
                    imageInfo.Size = isInMove ? new Size(48, 48) : new Size(32, 32);
                    break;
                case IconSize.s64x64:
                    imageType = "64";
                    imageInfo.Size = isInMove ? new Size(128, 128) : new Size(64, 64);
                    break;
                case IconSize.s128x128:
                    imageType = "128";
                    imageInfo.Size = isInMove ? new Size(256, 256) : new Size(128, 128);
                    break;
                default:
                    imageType = "32";
                    imageInfo.Size = isInMove ? new Size(48, 48) : new Size(32, 32);
                    break;
            }

            var key = String.Format(DefaultKeyTemplate, imageType, fileName);
            var uri = String.Format("pack://application:,,,{0}", key);
            imageInfo.Uri = new Uri(uri, UriKind.Absolute);

            return imageInfo;
        }

        /// <summary>
        /// Builds an image from a stored custom icon at its stored width and height. Without a key
        /// a fresh GUID string is used, so every such call gets a different key.
        /// </summary>
        public static ImageInfo CreateImageInfo(IconSetting setting, String key = null)
        {
            if (String.IsNullOrEmpty(key))
            {
                var guid = Guid.NewGuid();
                key = guid.ToString();
            }

            var result = new ImageInfo
            {
                Size = new Size(setting.Width, setting.Height),
                Origin = new Point(0.5, 0.5)
            };
            result.SetImage(setting.Image, key);

            return result;
        }

        public static IconSetting CreateIconSetting(ImageInfo imageInfo)
        {
            var result = new IconSetting
            {
            };
            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps a negative stored index back to a list position: -1 gives 0 and -4 gives 3. Callers
        /// pass only values below zero, since zero or more would give a negative position.
        /// </summary>
        private static int CalcPositiveIndex(int i)
        {
            return -(i + 1);
        }

        #endregion
    }
}
