/*
 * One row of the billing report per tracked object, with every field, terminal id and last
 * connection time included, held as text because BillingsReader reads each with ReadString in this
 * declared order.
 */
namespace Scout.Plugins.Core.Billings
{
    public class BillingObjectRowDto
    {
        public string ObjectName { get; set; }

        public string StateNumber { get; set; }

        public string Status { get; set; }

        public string TerminalId { get; set; }

        public string TerminalType { get; set; }

        public string LastConnectionTime { get; set; }

        public string SimNumber { get; set; }

        public string FirmwareVersion { get; set; }

        public string DeviceType { get; set; }

        public string Description { get; set; }
    }
}
