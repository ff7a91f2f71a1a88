/*
 * Gateway list payload; inside this class the name Gateway means the nested class, not the Gateway
 * route provider.
 */
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.V1_0.Gateways
{
    public class GatewaysReadListDto
    {
        public class Gateway
        {
            public long ID { get; set; }
            public string Name { get; set; }
            public string SerialNumber { get; set; }
            public string OwnerCompanyName { get; set; }
        }

        public List<Gateway> Gateways { get; set; }
    }
}
