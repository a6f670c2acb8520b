/*
 * Error codes for service proxy failures: a general set and a set of security causes. Both enums
 * are byte-backed, so each value fits in one byte, and 0 means Unknown or NoError.
 */
namespace Scout.Infrastructure.Net
{
    public enum ServiceProxyErrorCode : byte
    {
        Unknown = 0,
        NetworkProblems = 1,
        EndpointNotFound = 2,
        SecurityIssue = 3,
        OperationNotFound = 4,
        TimeoutError = 5,
        ExceptionOnServer = 6,
        ChannelFaulted = 7,
        ConnectionFailed = 8,
        CommunicationException = 9,
    }

    public enum ServiceProxySecurityErrorCode : byte
    {
        NoError = 0,
        ServerCertificateNotValid = 1,
        ServerCertificateNotRegistered = 2,
        ClientCertificateNotFound = 3,
        IPNotInIPSafetyList = 4,
        AuthenticationException = 5,
        AuthenticationRefused = 6,
    }
}
