/*
 * Keeps base URIs, visible to subclasses, and an optional config provider that callers can replace
 * after construction.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Api.Client;

public class ApiClient
{

    protected readonly Contracts.Uris _uris;

    public IApiClientConfigProvider? ApiClientConfigProvider { get; set; }

    /// <summary>
    /// Uses a fixed default host and leaves the config provider null.
    /// </summary>
    public ApiClient()
        : this(new Contracts.Uris("https://api-internal.example"), null)
    {
    }

    public ApiClient(Contracts.Uris uris, IApiClientConfigProvider? configProvider)
    {
        _uris = uris;
        ApiClientConfigProvider = configProvider;
    }
}
