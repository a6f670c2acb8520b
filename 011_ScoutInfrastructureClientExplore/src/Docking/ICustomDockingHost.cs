using System;
using System.Windows;

namespace Scout.Infrastructure.Client.Explorer.Docking
{
    /// <summary>
    /// Host docking surface registered by a module; its places are free-form strings it defines
    /// itself.
    /// </summary>
    public interface ICustomDockingHost
    {
        /// <summary>
        /// Прикрепление окна 
        /// </summary>
        /// <param name="dockable">Объект</param>
        /// <param name="content">Контейнер</param>
        /// <param name="place">Позиция для прикрепления</param>
        /// <param name="loadedCallback">Событие, которое обработает после прикрепления окна</param>
        bool Dock(IDockable dockable, FrameworkElement content, string place, Action loadedCallback = null);
        /// <summary>
        /// Returns false when the dockable could not be undocked.
        /// </summary>
        bool Undock(IDockable dockable);
    }
}
