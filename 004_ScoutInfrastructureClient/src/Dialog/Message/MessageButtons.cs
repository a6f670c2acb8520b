namespace Scout.Infrastructure.Client.Dialog.Message
{
    public enum MessageButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        // Save answers true, Close answers false.
        saveclose,
        Ok = OK,
    }
}
