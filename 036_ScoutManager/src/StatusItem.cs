/*
 * Immutable holder for one status text. ShellViewModel creates one for each non-null status
 * string.
 */
using System.Runtime.CompilerServices;

namespace Scout.Manager
{
    public class StatusItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatusItem(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
