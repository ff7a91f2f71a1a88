/*
 * Builds version-prefixed relative routes for gateways, with Base set to v1.0/ followed by the
 * lowercased class name. Each route calls UrisHelper.AssembleUri with a flag and a segment. List
 * passes an empty segment, Settings is the only route passing true, and the rest pass their own
 * property name.
 */
using Renvano.Common.Api.Contracts.V1_0;

namespace Renvano.Common.Internal.Api.Contracts.V1_0.Gateways
{
    public interface IGatewaysUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string List { get; }
        string Settings { get; }
        string Companies { get; }
        string OwningCompany { get; }
    }

    public class Gateways : IGatewaysUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => "v1.0/" + GetType().Name.ToLower();
        public string List => UrisHelper.AssembleUri(Base, false, string.Empty);
        public string Settings => UrisHelper.AssembleUri(Base, true, nameof(Settings));
        public string Companies => UrisHelper.AssembleUri(Base, false, nameof(Companies));
        public string OwningCompany => UrisHelper.AssembleUri(Base, false, nameof(OwningCompany));

        public Gateways(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
