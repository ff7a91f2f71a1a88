/*
 * Supplies the user agent and auth token asynchronously; the returned task and its result may both
 * be null.
 */
using System.Threading.Tasks;

namespace Renvano.Common.Api.Client;

public interface IApiClientConfigProvider
{

    Task<string?>? GetUserAgentAsync();

    Task<string?>? GetAuthenticationTokenAsync(bool isTokenRequired);

}
