/*
 * Registers the appearance setting with the settings infrastructure. It ties the shared Id to one
 * reader and one writer, both created once per info object and returned on every request. It also
 * supplies a default setting and a view info.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Reports.ReportTypeAppearance
{
    public class ReportTypeAppearanceSettingInfo : ISettingInfo
    {
        private readonly ReportTypeAppearanceSettingReader _reader;
        private readonly ReportTypeAppearanceSettingWriter _writer;

        public ReportTypeAppearanceSettingInfo()
        {
            _reader = new ReportTypeAppearanceSettingReader();
            _writer = new ReportTypeAppearanceSettingWriter();
        }

        public Guid SettingId
        {
            get
            {
                return ReportTypeAppearanceSetting.Id;
            }
        }

        public bool IsInDefaultView { get; set; }

        public ICustomReader<ISetting> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<ISetting> GetWriter()
        {
            return _writer;
        }

        public Type SettingsType { get { return typeof(ReportTypeAppearanceSetting); } }

        /// <summary>
        /// A null setting gives null; a setting of another type reaches the view info as null,
        /// because the cast uses as.
        /// </summary>
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            if (setting == null)
            {
                return null;
            }

            return new ReportTypeAppearanceSettingViewInfo(setting as ReportTypeAppearanceSetting, settingParams);
        }

        /// <summary>
        /// The default has no appearance array, and the writer stores that as an empty array.
        /// </summary>
        public ISetting GetDefaultSettings()
        {
            return new ReportTypeAppearanceSetting();
        }
    }
}
