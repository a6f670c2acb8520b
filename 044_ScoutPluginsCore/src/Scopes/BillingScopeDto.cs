namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Containts data describing a billing scope related exclusively to paid services as opposed to scopes used by platform core module to divide a company into meaningful parts.
    /// </summary>
    public class BillingScopeDto
    {
        /// <summary>
        /// The copy is shallow. Strings are shared, which is harmless because they are immutable,
        /// and all other members are value types.
        /// </summary>
        public BillingScopeDto Clone()
        {
            return new BillingScopeDto
                       {
                           ScopeId = ScopeId,
                           Description = Description,
                           Name = Name,
                           ParentId = ParentId,
                           ScopeTypeId = ScopeTypeId,
                           Role = Role,
                           CompanyId = CompanyId,
                           PortalCompanyId = PortalCompanyId,
                           PortalCompanyStatus = PortalCompanyStatus,
                           PortalCompanyKind = PortalCompanyKind
                       };
        }


        public int ScopeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Parent scope ID. Nullable if the scope is a root scope. Parent scope ID is needed when a position is searching for the role that is primary
        /// for him. While walking up the scope tree, the first role with non-empty scope ID is assumed to be the primary one.
        /// </summary>
        public int? ParentId { get; set; }

        public ScopeType ScopeType
        {
            // A stored zero reads back as Dictionary, so a DTO whose type was never set still
            // yields a defined type. Other values are cast through byte, keeping only the low
            // eight bits of the stored number.
            get { return ScopeTypeId == 0 ? ScopeType.Dictionary : (ScopeType)(byte)ScopeTypeId; }
            // The setter writes only the byte value, so ScopeTypeId always stays within 0 to 255
            // when set through this property.
            set { ScopeTypeId = (byte)value; }
        }
        public int ScopeTypeId { get; set; }
        /// <summary>
        /// One of the predefined values. See <see cref="PositionRole"/> for a separate explanation about each value.
        /// </summary>
        public PositionRole Role { get; set; }
        public int CompanyId { get; set; }
        public System.Guid? PortalCompanyId { get; set; }
        public System.Guid? PortalCompanyStatus { get; set; }
        public System.Guid? PortalCompanyKind { get; set; }
    }


    /// <summary>
    /// List of Billing Scope DTOs to be transported from client to service and back.
    /// </summary>
    public class BillingScopeDtoCollection
    {
        public BillingScopeDtoCollection(BillingScopeDto[] scopes)
        {
            // A null array becomes an empty one, so readers can iterate Scopes without a null
            // check unless it is later set to null.
            Scopes = scopes ?? new BillingScopeDto[0];
        }

        public BillingScopeDtoCollection()
        {
            Scopes = new BillingScopeDto[0];
        }

        public BillingScopeDto[] Scopes { get; set; }
    }
}
