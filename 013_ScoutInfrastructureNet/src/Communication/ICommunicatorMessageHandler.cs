/*
 * Handles one incoming message and returns its string reply.
 */
namespace Scout.Infrastructure.Net.Communication
{
    public interface ICommunicatorMessageHandler
    {
        string Handle(ICommunicator communicator, CommunicatorMessage message);
    }
}
