using System;

namespace Scout.Infrastructure.Client
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs the action on the value unless it is null (e.g. the old or new DataContext of a view).
        /// </summary>
        public static void DoIfNotNull<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
            {
                action(value);
            }
        }
    }
}
