/*
 * Keeps one process-wide registry of button descriptors for the online-data panel, created lazily
 * and thread-safely on first access to Instance. Registering or unregistering a descriptor raises
 * ButtonsChanged, so a listener can rebuild its buttons by calling GetAllButtons.
 */
using System;
using System.Collections.Generic;

namespace Scout.Infrastructure.Client.Explorer.OnlineDataExtension
{
    public class OnlineDataExtensionViewController
    {
        private static readonly Lazy<OnlineDataExtensionViewController> InstanceFactory;

        public static OnlineDataExtensionViewController Instance => InstanceFactory?.Value;

        static OnlineDataExtensionViewController()
        {
            InstanceFactory = new Lazy<OnlineDataExtensionViewController>(() => new OnlineDataExtensionViewController(), true);
        }
        
        /// <summary>
        /// Keeps the order in which descriptors were added. Add does no check, so the same
        /// descriptor can appear more than once.
        /// </summary>
        private readonly List<OnlineDataButtonDescriptor> _buttons;

        private OnlineDataExtensionViewController()
        {
            _buttons = new List<OnlineDataButtonDescriptor>();
        }

        public event EventHandler ButtonsChanged;


        /// <summary>
        /// Зарегистировать кнопку расширения на панели ОД
        /// </summary>
        /// <param name="descriptor">Описатель кнопки расширения</param>
        public void RegisterButton(OnlineDataButtonDescriptor descriptor)
        {
            // A null descriptor is ignored, and no event is raised for it.
            if (descriptor == null) return;
            if (_buttons == null) return;
            _buttons.Add(descriptor);
            ButtonsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Удалить кнопку расширения с панели ОД
        /// </summary>
        /// <param name="descriptor">Описатель кнопки</param>
        public void UnRegisterButton(OnlineDataButtonDescriptor descriptor)
        {
            if (descriptor == null) return;
            if (_buttons == null) return;
            if (_buttons.Contains(descriptor))
            {
                // List.Remove takes out only the first matching entry, so a descriptor registered
                // twice remains once.
                _buttons.Remove(descriptor);
            }
            // ButtonsChanged is raised even when the descriptor was not in the list.
            ButtonsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Получить список всех зарегистрированных кнопок
        /// </summary>
        /// <returns>Список кнопок</returns>
        public IList<OnlineDataButtonDescriptor> GetAllButtons()
        {
            if (_buttons == null) return null;
            // Builds a new list, so callers can change the result without touching the registry.
            // Null entries are skipped.
            var buttons = new List<OnlineDataButtonDescriptor>();
            foreach (var item in _buttons)
            {
                if (item != null)
                {
                    buttons.Add(item);
                }
            }
            return buttons;
        }
    }
}
