using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    /// <summary>
    /// View model for the template in the view
    /// </summary>
    public sealed class TrackColorTemplateViewModel : ViewModelBase
    {
        #region Ctor
        /// <summary>
        /// Ctor of the <see cref="TrackColorTemplateViewModel"/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackColorTemplateViewModel(TrackColorSettingsTemplate template, bool isDefault)
            :base()
        {
            // The view model holds the template itself, not a copy, so edits through Name change
            // the stored template.
            TrackColorSettingsTemplate = template;

            IsDefault = isDefault;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Original template
        /// </summary>
        public TrackColorSettingsTemplate TrackColorSettingsTemplate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        /// <summary>
        /// If true this is the default template
        /// </summary>
        public bool IsDefault { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
        
        /// <summary>
        /// Template id
        /// </summary>
        public Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TrackColorSettingsTemplate.Id; }
        }

        /// <summary>
        /// Template name
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TrackColorSettingsTemplate.Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TrackColorSettingsTemplate.Name = value;
                // Raised on every set, even when the value is unchanged.
                RaisePropertyChanged("Name");
            }
        }
        #endregion
    }
}
