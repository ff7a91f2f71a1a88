/*
 * Exposes the account login, two-factor, refresh and logout routes as relative paths built from
 * the lowercased class name, for example account as Base. The host these routes belong to is kept
 * separately in ParentBaseUri, which no route includes.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public interface IAccountUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string LoginUser { get; }
        string LoginWith2fa { get; }
        string LoginRefresh { get; }
        string LogoutUser { get; }
    }
    public class Account : IAccountUriProvider
    {
        public string ParentBaseUri { get; private set; }

        /// <summary>
        /// Derived from the runtime type name, so renaming the class or subclassing it changes
        /// every route below.
        /// </summary>
        public string Base => GetType().Name.ToLower();
        public string LoginUser => UrisHelper.AssembleUri(Base, nameof(LoginUser));
        public string LoginWith2fa => UrisHelper.AssembleUri(Base, nameof(LoginWith2fa));
        public string LoginRefresh => UrisHelper.AssembleUri(Base, nameof(LoginRefresh));
        public string LogoutUser => UrisHelper.AssembleUri(Base, nameof(LogoutUser));

        public Account(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
