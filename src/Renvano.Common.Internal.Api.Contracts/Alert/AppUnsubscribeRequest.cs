/*
 * Unsubscribe body with the same four fields as the subscribe request; unset ids are zero.
 */
namespace Renvano.Common.Internal.Api.Contracts.Alert
{
    public class AppUnsubscribeRequest
    {
        public string RegistrationToken { get; set; }
        public long AlertID { get; set; }
        public long AssetID { get; set; }
        public long AssetGroupID { get; set; }
    }
}
