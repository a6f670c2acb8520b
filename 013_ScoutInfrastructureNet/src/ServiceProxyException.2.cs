namespace Scout.Infrastructure.Net
{
    /// <summary>
    /// Byte-backed, so at most 256 codes; keep the existing values stable when adding new ones.
    /// </summary>
    public enum ServiceProxyErrorCode : byte
    {
        Unknown = 0,
        HostUnreachable = 1,
        HostUnavailable = 2,
        SecurityIssue = 3,
        MethodNotAllowed = 4,
        TimeoutError = 5,
        InternalHostError = 6,
        ChannelError = 7,
    }

    /// <summary>
    /// Finer detail for SecurityIssue failures.
    /// </summary>
    public enum ServiceProxySecurityErrorCode : byte
    {
        Unknown = 0,
        ServerCertificateNotValid = 1,
        ServerCertificateNotRegistered = 2,
        ClientCertificateNotFound = 3,
    }
}
