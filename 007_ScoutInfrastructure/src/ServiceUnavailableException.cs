using System;

namespace Scout.Infrastructure
{
    /// <summary>
    /// The server's "service unavailable" fault. The retranslator status view tells it apart by its
    /// type name in a status description, so only the name is used on the client.
    /// </summary>
    public class ServiceUnavailableException : Exception
    {
    }
}
