/*
 * Provides one relative route, GetAuthorizationInfo, built by UrisHelper.AssembleUri from the
 * lowercased class name and the property name. The stored ParentBaseUri is not part of that route.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.Authorization
{
    public interface IAuthorizationUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string GetAuthorizationInfo { get; }
    }

    public class Authorization : IAuthorizationUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => GetType().Name.ToLower();
        public string GetAuthorizationInfo => UrisHelper.AssembleUri(Base, nameof(GetAuthorizationInfo));

        public Authorization(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
