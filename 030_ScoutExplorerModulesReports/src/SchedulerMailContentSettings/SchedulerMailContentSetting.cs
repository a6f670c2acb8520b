/*
 * Holds the report mail content templates and the id of the default template as one setting,
 * identified by a fixed Guid. Clone builds a new setting with a fresh array that drops null
 * entries but keeps references to the same template objects. A null template array becomes an
 * empty one, and the default id is carried over unchanged.
 */
#region using

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;

#endregion

namespace Scout.Explorer.Modules.Reports.SchedulerMailContentSettings
{
    /// <summary>
    ///   Настройки шаблонов оформления содержимого писем отчетов.
    /// </summary>
    public class SchedulerMailContentSetting : ISetting
    {
        /// <summary>
        /// May be null, as in a freshly created default setting. Clone turns null into an empty
        /// array.
        /// </summary>
        private SchedulerMailContentTemplate[] _mailTemplates;
        /// <summary>
        /// Nullable and not checked against MailTemplates. Clone passes it through as is, even when
        /// no template with that id remains.
        /// </summary>
        private Guid? _defaultTemplateId;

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
        ///   Идентификатор настроек.
        /// </summary>
        public static Guid Id
        {
            // A new Guid is built on each call, but Guid compares by value, so every call yields
            // the same identity that SettingId and the setting info rely on.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Guid("{0FDDB627-3AB1-46B0-B38B-B4D9B09204F7}"); }
        }

        /// <summary>
        /// Шаблоны оформления содержимого писем отчетов.
        /// </summary>
        public SchedulerMailContentTemplate[] MailTemplates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _mailTemplates; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _mailTemplates = value; }
        }

        /// <summary>
        /// Идентификатор мастер-шаблона оформления содержимого писем, который был выбран по умолчанию, без дополнительных преобразований.
        /// </summary>
        public Guid? DefaultTemplateId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _defaultTemplateId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _defaultTemplateId = value; }
        }

        /// <summary>
        ///   Производит копирование текущих настроек.
        /// </summary>
        /// <returns> Скопированные настройки. </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting Clone()
        {
            var mailTemplates = MailTemplates;
            if (mailTemplates == null)
            {
                // A missing array is normalized to an empty one, so users of the clone need no
                // null check on MailTemplates.
                return new SchedulerMailContentSetting
                {
                    MailTemplates = new SchedulerMailContentTemplate[0],
                    DefaultTemplateId = DefaultTemplateId,
                };
            }

            // Capacity is the full source length; nulls are then skipped, so [a, null, b] yields a
            // two-element array [a, b].
            var list = new List<SchedulerMailContentTemplate>(mailTemplates.Length);
            foreach (var mailTemplate in mailTemplates)
            {
                if (mailTemplate == null)
                {
                    continue;
                }

                // The same template reference is added, so a change to a template object through
                // the clone is also seen through the original.
                list.Add(mailTemplate);
            }

            return new SchedulerMailContentSetting
            {
                MailTemplates = list.ToArray(),
                DefaultTemplateId = DefaultTemplateId,
            };
        }

        #endregion
    }
}
