using System;

namespace Scout.Plugins.Map.Client.Map
{
    /// <summary>
    /// An entry in AvailableMapItems; Id identifies it, and Name is its display name.
    /// </summary>
    public interface IMapItem
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Название.
        /// </summary>
        string Name { get; }
    }
}
