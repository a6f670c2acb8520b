/*
 * GridDisplayMode fixes its values 0 to 8 explicitly, so reordering members keeps their numbers.
 * IGridProfileProvider creates a GridProfile and exposes a profile id.
 */
using System;

namespace Scout.Plugins.Core.Client.Settings.GridProfilesSettings
{
    public enum GridDisplayMode
    {
        Text=0,
        Icon=1,
        TextAndIcon=2,
        Disabled=3,
        Visible=4,
        Highlighted=5,
        Header=6,
        Content=7,
        None=8,
    }

    public interface IGridProfileProvider
    {
        GridProfile CreateProfile();
        Guid ProfileId { get; }
    }
}
