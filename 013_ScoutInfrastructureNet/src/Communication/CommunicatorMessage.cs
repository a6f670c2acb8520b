/*
 * Carries one call between communicators: Handler and Method pick the target, and Argument is its
 * string payload. The session and the sender and receiver ids travel alongside it, and the
 * three-argument constructor leaves them unset.
 */
namespace Scout.Infrastructure.Net.Communication
{
    public class CommunicatorMessage
    {
        public CommunicatorMessage(string handler, string method, string argument = null)
        {
            Handler = handler;
            Method = method;
            Argument = argument;

        }

        public CommunicatorMessage()
        {
        }

        public string SessionId { get; set; }

        public ScoutId FromId { get; set; }

        public ScoutId ToId { get; set; }

        public string Handler { get; set; }

        public string Method { get; set; }

        public string Argument { get; set; }
    }
}
