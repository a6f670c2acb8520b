/*
 * Creates channels of the contract type and maps any exception raised by a call into a
 * ServiceProxyException.
 */
using System;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Scout.Infrastructure.Net
{
    public interface IChannelFactory<out TChannel>
    {
        TChannel CreateChannel();

        ServiceProxyException WrapException(Exception ex);
    }
}
