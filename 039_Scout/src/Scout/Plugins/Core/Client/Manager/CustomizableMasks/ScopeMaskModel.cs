/*
 * Selectable named scope with an integer id; new instances start checked.
 */
namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public class ScopeMaskModel
    {
        public ScopeMaskModel()
        {
            IsChecked = true;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsChecked { get; set; }
    }
}
