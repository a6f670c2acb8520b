/*
 * Contract for a two-way messaging endpoint: handlers are registered by name, and Send or
 * SendAsync address a named handler and method with a string argument, returning its string reply.
 */
using System;
using System.Threading.Tasks;

namespace Scout.Infrastructure.Net.Communication
{
    public interface ICommunicator
    {
        ScoutId ContextExtensionId { get; }

        ScoutId DestinationId { get; }

        void RegisterHandler(string handlerName, ICommunicatorMessageHandler handler);

        void UnregisterHandler(string handlerName);

        string Send(string handler, string method, string argument = null, TimeSpan? sendTimeout = null);

        Task<string> SendAsync(string handler, string method, string argument = null, TimeSpan? sendTimeout = null);
    }
}
