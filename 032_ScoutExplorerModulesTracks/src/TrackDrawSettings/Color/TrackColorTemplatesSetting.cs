/*
 * Holds the array of track colour templates together with the Guid of the template chosen as
 * default, under one fixed setting id. Templates and DefaultTemplateId are public fields with no
 * checks, so the array may be null or contain nulls. Clone handles both cases and returns a deep
 * copy in which each template is cloned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    /// <summary>
    /// Template collection setting
    /// </summary>
    public class TrackColorTemplatesSetting : ISetting
    {
        #region Id

        /// <summary>
        /// Setting id
        /// </summary>
        public static Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Guid("ABE83ADC-55A0-4771-93E8-EEDE6E6AFDDD"); }
        }
        #endregion

        #region ISetting Members

        /// <summary>
        /// Setting id
        /// </summary>
        public Guid SettingId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Id; }
        }

        #endregion

        /// <summary>
        /// Available templates
        /// </summary>
        public TrackColorSettingsTemplate[] Templates;

        /// <summary>
        /// Default template id 
        /// </summary>
        public Guid DefaultTemplateId;

        /// <summary>
        /// Clone of the setting
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting Clone()
        {
            var templates = Templates;
            if (templates == null)
            {
                // With a null array the clone gets an empty array. Only Templates is set in this
                // initializer, so DefaultTemplateId is not copied from this instance.
                return new TrackColorTemplatesSetting { Templates = new TrackColorSettingsTemplate[0] };
            }

            List<TrackColorSettingsTemplate> result = new List<TrackColorSettingsTemplate>(templates.Length);

            TrackColorSettingsTemplate clone;
            foreach (TrackColorSettingsTemplate template in templates)
            {
                // Null entries are dropped, so the clone's array can be shorter than the source.
                // For example, three entries with one null give a two-element array.
                if (template == null) continue;

                clone = template == null? null : template.Clone();
                if (clone != null)
                    result.Add(clone);
            }

            // The default id is copied as is and is not checked against the ids of the cloned
            // templates.
            return new TrackColorTemplatesSetting { Templates = result.ToArray(), DefaultTemplateId = DefaultTemplateId };
        }
        /// <summary>
        /// Ctor of the <see cref="TrackColorTemplatesSetting"/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackColorTemplatesSetting()
        { 
        }
    }
}
