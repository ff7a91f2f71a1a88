/*
 * Builds the activate, deactivate and update routes for registration tokens. Each route passes the
 * lowercased class name and the property's own name to UrisHelper.AssembleUri, so renaming either
 * one changes the route. ParentBaseUri only records the host given by the caller and is not part
 * of any route.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.AppRegistrationToken
{
    public interface IAppRegistrationTokenUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string Activate { get; }
        string Deactivate { get; }
        string Update { get; }
    }

    public class AppRegistrationToken : IAppRegistrationTokenUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => GetType().Name.ToLower();
        public string Activate => UrisHelper.AssembleUri(Base, nameof(Activate));
        public string Deactivate => UrisHelper.AssembleUri(Base, nameof(Deactivate));
        public string Update => UrisHelper.AssembleUri(Base, nameof(Update));

        public AppRegistrationToken(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
