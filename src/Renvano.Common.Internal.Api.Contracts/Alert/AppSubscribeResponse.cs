/*
 * Empty subscribe result that defines no properties at all.
 */
namespace Renvano.Common.Internal.Api.Contracts.Alert
{
    public class AppSubscribeResponse
    {
        public AppSubscribeResponse()
        {

        }
    }
}
