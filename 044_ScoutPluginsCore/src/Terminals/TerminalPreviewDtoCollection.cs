/*
 * Holds an array of terminal previews; it is null until assigned.
 */
namespace Scout.Plugins.Core.Terminals
{
    public class TerminalPreviewDtoCollection
    {
        public TerminalPreviewDto[] TerminalPreviews { get; set; }
    }
}
