/*
 * Stores a saved report template as a data contract: its own Id, the report type it applies to, a
 * name, the report-specific settings object, the column layout, and three strings for a custom
 * location. Clone is the way to get a copy that can be edited without touching the original. It
 * clones the columns and the settings, and copies the Guids and strings directly. A null
 * ReportColumns or ReportSettings stays null in the copy instead of causing an exception.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Settings
{
    [DataContract]
    public class ReportSettingsTemplate
    {
        [DataMember]
        public Guid Id
        {
            get;
            set;
        }

        [DataMember]
        public Guid ReportTypeId
        {
            get;
            set;
        }

        [DataMember]
        public String Name
        {
            get;
            set;
        }

        [DataMember]
        public IReportSettings ReportSettings
        {
            get;
            set;
        }

        [DataMember]
        public ReportColumnCollection ReportColumns
        {
            get;
            set;
        }


        /// <summary>
        /// Идентификатор таймзоны для "Другое местоположение"
        /// </summary>
        [DataMember]
        public string CustomTimezoneOlsonId
        {
            get;
            set;
        }


        /// <summary>
        /// Имя культуры для "Другое местоположение"
        /// </summary>
        [DataMember]
        public string CustomCultureName
        {
            get;
            set;
        }


        /// <summary>
        /// Имя культуры интерфейса для "Другое местоположение"
        /// </summary>
        [DataMember]
        public string CustomUiCultureName
        {
            get;
            set;
        }


        public ReportSettingsTemplate Clone()
        {
            // Both Clone calls are guarded so that a null property is carried over as null.
            var reportColumns = ReportColumns != null ? ReportColumns.Clone() : null;
            var reportSettings = ReportSettings != null ? ReportSettings.Clone() : null;
            return new ReportSettingsTemplate
            {
                Id = Id,
                Name = Name,
                ReportTypeId = ReportTypeId,
                ReportColumns = reportColumns,
                ReportSettings = reportSettings,
                CustomTimezoneOlsonId = CustomTimezoneOlsonId,
                CustomCultureName = CustomCultureName,
                CustomUiCultureName = CustomUiCultureName
            };
        }
    }
}
