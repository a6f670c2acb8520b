namespace Scout.Infrastructure.Client.Explorer.Taskbar
{
    /// <summary>
    /// Бордка лучше всего декорируется циферкой =) 
    /// </summary>
    public delegate void TaskBarNumberChangedEventHandler(object sender, TaskBarNumberChangedEventArgs e);

    /// <summary>
    /// Singleton that relays badge numbers to whoever subscribes to TaskBarNumberChanged.
    /// </summary>
    public sealed class TaskBarController
    {
        /// <summary>
        /// Хранит в себе максимальное значение, которое можно задать для отображения в taskbar
        /// </summary>
        public const int MaxNumber = 99;
        /// <summary>
        /// Содержит строковое значение максимального числа, которое можно задать для отображения в taskbar
        /// </summary>
        public static readonly string MaxNumberString = MaxNumber.ToString();

        /// <summary>
        /// Lazy with default thread-safe mode, so concurrent first access still yields one
        /// instance.
        /// </summary>
        private static readonly System.Lazy<TaskBarController> InstanceFactory = new System.Lazy<TaskBarController>(() => new TaskBarController());

        public static TaskBarController Instance => InstanceFactory.Value;

        public event TaskBarNumberChangedEventHandler TaskBarNumberChanged;

        /// <summary>
        /// The number is passed on unclamped; values above MaxNumber or below zero reach
        /// subscribers unchanged.
        /// </summary>
        public void SetTaskBarNumber(int number)
        {
            TaskBarNumberChanged?.Invoke(this, new TaskBarNumberChangedEventArgs(number));
        }
    }

    public class TaskBarNumberChangedEventArgs : System.EventArgs
    {
        public readonly int Number;
        public TaskBarNumberChangedEventArgs(int number)
        {
            Number = number;
        }
    }
}
