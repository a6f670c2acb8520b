namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslations
{
    /// <summary>
    /// The id a terminal is sent under in the retranslation, as edited in the dialog; keyed there by
    /// the terminal's device id.
    /// </summary>
    internal sealed class RetranslationId
    {
        public int TerminalId { get; set; }

        public string RetranslationlTerminalId { get; set; }
    }
}
