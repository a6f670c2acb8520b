/*
 * Plain data carriers for billing exchanges: a request to assign terminals to a company with its
 * success and error reply, a per-terminal list of assigned company names, and a nested billing
 * report. The report tree runs from response to root companies, then company items, then license
 * data, then object rows. BillingsReader fills all of these from a versioned binary stream, and
 * every count and label in the report is kept as text.
 */
namespace Scout.Plugins.Core.Billings
{
    using System.Diagnostics.CodeAnalysis;

    public class BillingAssignmentRequest
    {
        public int CompanyId { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1819:PropertiesShouldNotReturnArrays", Justification = "")]
        public int[] TerminalIds { get; set; }
    }

    public class BillingAssignmentResponse
    {
        public bool IsSuccessful { get; set; }

        public string ErrorText { get; set; }

        /// <summary>
        /// Sets only the success flag; ErrorText stays null until assigned.
        /// </summary>
        public BillingAssignmentResponse(bool isSuccessful)
        {
            this.IsSuccessful = isSuccessful;
        }

        /// <summary>
        /// Leaves IsSuccessful false; BillingsReader uses this constructor through an object
        /// initializer and then sets both properties from the stream.
        /// </summary>
        public BillingAssignmentResponse()
        {
        }
    }

    public class BillingCompanyItemDto
    {
        public string CompanyItemName { get; set; }

        public string CompanyTreeLevelNumber { get; set; }

        public string CompanyTreePath { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1819:PropertiesShouldNotReturnArrays", Justification = "")]
        public BillingLicenseDataDto[] BillingLicensesItems { get; set; }
    }

    public class BillingAssignmentInfoCollection
    {
        public BillingAssignmentInfo[] AssignmentInfos
        {
            get;
            set;
        }
    }

    public class BillingAssignmentInfo
    {
        public int TerminalId
        {
            get;
            set;
        }

        public string AssignedCompanyName
        {
            get;
            set;
        }
    }

    public class RootCompanyBillingInfoDto
    {
        [SuppressMessage("Microsoft.Naming", "CA1819:PropertiesShouldNotReturnArrays", Justification = "")]
        public BillingCompanyItemDto[] BillingCompanyItems { get; set; }
    }

    public class BillingInfoResponse
    {
        /// <summary>
        /// A response built in code reports success unless told otherwise; when decoded, the flag
        /// read from the stream overwrites this default.
        /// </summary>
        public BillingInfoResponse()
        {
            this.IsSuccessful = true;
        }

        [SuppressMessage("Microsoft.Naming", "CA1819:PropertiesShouldNotReturnArrays", Justification = "")]
        public RootCompanyBillingInfoDto[] FullLoadCompanies { get; set; }

        /// <summary>
        /// Filled only when a version 2 response is decoded; a version 1 response leaves it null.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1819:PropertiesShouldNotReturnArrays", Justification = "")]
        public RootCompanyBillingInfoDto[] SimpleLoadCompanies { get; set; }

        public bool IsSuccessful { get; set; }

        public string ErrorText { get; set; }
    }

    public class BillingLicenseDataDto
    {
        public string LicenseName { get; set; }

        /// <summary>
        /// Held as text because the reader takes both counts with ReadString, not as integers.
        /// </summary>
        public string TotalTerminalsCount { get; set; }

        public string ActiveTerminalsCount { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1819:PropertiesShouldNotReturnArrays", Justification = "")]
        public BillingObjectRowDto[] BillingObjectRows { get; set; }
    }
}
