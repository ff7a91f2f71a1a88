/*
 * Supplies relative routes for alert subscriptions. AllSubscriptions goes through
 * UrisHelper.AssembleUri, while the subscribe and unsubscribe routes are concatenated by hand
 * under an app segment. ParentBaseUri is stored apart from every route.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.Alert
{
    public interface IAlertUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string AllSubscriptions { get; }
        string Subscribe { get; }
        string Unsubscribe { get; }
    }
    public class Alert : IAlertUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => GetType().Name.ToLower();
        public string AllSubscriptions => UrisHelper.AssembleUri(Base, nameof(AllSubscriptions));
        /// <summary>
        /// Yields alert/app/subscribe; the unsubscribe route below follows the same pattern.
        /// </summary>
        public string Subscribe => (Base + "/app/subscribe").ToLower();
        public string Unsubscribe => (Base + "/app/unsubscribe").ToLower();

        public Alert(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
