using Scout.Plugins.Map.Client.Map;

namespace Scout.Plugins.Map.Client.Layers
{
    /// <summary>
    /// Слой карты.
    /// </summary>
    public interface ILayer
    {
        /// <summary>
        /// Положение объекта по оси Z.
        /// </summary>
        int ZIndex { get; }

        /// <summary>
        /// Сменить карту.
        /// </summary>
        /// <param name="oldMap">Предыдущая карта.</param>
        /// <param name="newMap">Новая карта.</param>
        void ChangeMap(IMap oldMap, IMap newMap);
    }
}
