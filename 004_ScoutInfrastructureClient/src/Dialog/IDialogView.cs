namespace Scout.Infrastructure.Client.Dialog
{
    /// <summary>
    /// A dialog view that wants other than the standard window layout.
    /// </summary>
    public interface IDialogView
    {
        DialogViewSetttings ViewSettings { get; }
    }
}
