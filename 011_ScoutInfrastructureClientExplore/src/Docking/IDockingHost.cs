using System;
using System.Windows;

namespace Scout.Infrastructure.Client.Explorer.Docking
{
    /// <summary>
    /// Main window docking surface; ViewController forwards to it once it is registered.
    /// </summary>
    public interface IDockingHost
    {
        /// <summary>
        /// Прикрепление окна 
        /// </summary>
        /// <param name="dockable">Объект</param>
        /// <param name="content">Контейнер</param>
        /// <param name="place">Позиция для прикрепления. Отсутствует значение <see cref="DockingPlace.FloatingWindowWithPositionBinding"/>, так как эта опция
        /// возможна только при прикреплении в интерфейс Explorer</param>
        /// <param name="loadedCallback">Событие, которое обработает после прикрепления окна</param>
        bool Dock(IDockable dockable, FrameworkElement content, DockingPlace place, Action loadedCallback = null);
        
        bool Undock(IDockable dockable);
        
        bool Activate(IDockable dockable);
        
        /// <summary>
        /// Dockables listed in exeptedDockables stay visible.
        /// </summary>
        bool HideAll(IDockable[] exeptedDockables);
        
        bool ShowAll();
        
        /// <summary>
        /// Raised by the host when all panels are shown again; ViewController forwards it as Show.
        /// </summary>
        event EventHandler ShowAllEvent;
    }
}
