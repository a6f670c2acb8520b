/*
 * Stores a user's report templates and a map of quick-build default templates, under a fixed
 * setting Guid. Clone produces a deep copy. It walks the templates and skips nulls, and it
 * rebuilds each one through CloneTemplate. CloneTemplate copies the scalar fields, clones report
 * settings through their own Clone and rebuilds columns through CloneColumns. The copy gets new
 * arrays, template objects, column objects and dictionary, so later edits to the copy's
 * collections do not reach the original.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Reports.Settings;

#endregion

namespace Scout.Explorer.Modules.Reports.Templates
{
    /// <summary>
    /// Представляет настройки, содержащие шаблоны отчетов пользователя.
    /// </summary>
    public class ReportTemplatesSetting : ISetting
    {
        #region fields

        /// <summary>
        /// May be null, as in a default setting. Clone replaces null with an empty array.
        /// </summary>
        private ReportSettingsTemplate[] _reportTemplates;
        /// <summary>
        /// May be null. Clone always gives the copy a non-null dictionary.
        /// </summary>
        private Dictionary<Guid,Guid> _quickBuildDefaultTemplateIds;

        #endregion fields

        #region properties

        /// <summary>
        ///   Идентификатор настроек.
        /// </summary>
        public Guid SettingId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Id; }
        }

        /// <summary>
        ///   Возвращает или устанавливает данные шаблонов отчетов пользователя.
        /// </summary>
        public ReportSettingsTemplate[] ReportTemplates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _reportTemplates; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _reportTemplates = value; }
        }

        /// <summary>
        /// Возвращает или устанавливает модифицированные по умолчанию шаблоны для быстрого построения отчетов.
        /// Ключ - идентификатор отчета, значение - идентификатор шаблона.
        /// </summary>
        public Dictionary<Guid, Guid> QuickBuildDefaultTemplateIds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _quickBuildDefaultTemplateIds; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _quickBuildDefaultTemplateIds = value; }
        }

        #endregion properties

        #region methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting Clone()
        {
            var templates = ReportTemplates;
            if (templates == null)
            {
                // When the template array is null, the copy also gets an empty map, and any
                // existing QuickBuildDefaultTemplateIds entries are dropped.
                return new ReportTemplatesSetting
                {
                    ReportTemplates = new ReportSettingsTemplate[0],
                    QuickBuildDefaultTemplateIds = new Dictionary<Guid, Guid>()
                };
            }

            var list = new List<ReportSettingsTemplate>(templates.Length);
            foreach (var template in templates)
            {
                if (template == null)
                {
                    continue;
                }
                var newTemplate = CloneTemplate(template);
                // CloneTemplate returns null only for null input, which the loop has already
                // skipped, so every non-null template is kept.
                if (newTemplate != null)
                {
                    list.Add(newTemplate);
                }
            }

            return new ReportTemplatesSetting
            {
                ReportTemplates = list.ToArray(),
                QuickBuildDefaultTemplateIds = (QuickBuildDefaultTemplateIds != null) 
                    ? new Dictionary<Guid, Guid>(QuickBuildDefaultTemplateIds) 
                    : new Dictionary<Guid, Guid>(),
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ReportSettingsTemplate CloneTemplate(ReportSettingsTemplate template)
        {
            if (template == null)
            {
                return null;
            }

            // A template without report settings keeps null rather than getting an empty settings
            // object.
            var settings = (template.ReportSettings != null) ? template.ReportSettings.Clone() : null;
            // Unlike the template array, a null column collection stays null in the copy.
            var columns = CloneColumns(template.ReportColumns);

            // The Id is preserved, so quick-build map entries and references by template id still
            // match the copied templates.
            return new ReportSettingsTemplate
            {
                Id = template.Id, 
                Name = template.Name, 
                ReportTypeId = template.ReportTypeId,
                ReportSettings = settings, 
                ReportColumns = columns,
                CustomCultureName = template.CustomCultureName,
                CustomUiCultureName = template.CustomUiCultureName,
                CustomTimezoneOlsonId = template.CustomTimezoneOlsonId,
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ReportColumnCollection CloneColumns(ReportColumnCollection columns)
        {
            if (columns == null)
            {
                return null;
            }

            // A collection whose inner array is null becomes an empty collection, which keeps it
            // distinct from a null collection.
            if (columns.ReportColumns == null)
            {
                return new ReportColumnCollection(new ReportColumn[0]);
            }

            var newColumns = new List<ReportColumn>(columns.ReportColumns.Length);
            foreach (var column in columns.ReportColumns)
            {
                if (column == null)
                {
                    continue;
                }

                // Each column is rebuilt from its name, title and visibility. For example, [A,
                // null, B] becomes two new columns, A and B.
                var newColumn = new ReportColumn(column.Name, column.Title, column.IsVisible);
                newColumns.Add(newColumn);
            }

            return new ReportColumnCollection(newColumns.ToArray());
        }

        /// <summary>
        /// Идентификатор настроек шаблонов отчетов.
        /// </summary>
        public static Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Guid("{338E689A-6B03-4358-BB1B-2D807CE94A74}"); } 
        }

        #endregion methods
    }
}
