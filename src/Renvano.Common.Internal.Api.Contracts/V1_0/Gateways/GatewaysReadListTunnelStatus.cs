using System;

namespace Renvano.Common.Internal.Api.Contracts.V1_0.Gateways
{
    /// <summary>
    /// Flags: Online and Realtime may be combined, e.g. 3 means both. Missing is no filter at all.
    /// </summary>
    [Flags]
    public enum GatewaysReadListTunnelStatus
    {
        None = 0,
        Online = 1,
        Realtime = 2,
        Missing = 4
    }
}
