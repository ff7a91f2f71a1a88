/*
 * Builds lowercase API endpoint addresses from a base address, and prefixes relative paths with
 * that base unless they already begin with it.
 */
using System;
using System.Runtime.CompilerServices;

namespace Renvano.Common.Api.Contracts
{
    public class Uris
    {
        public const string DefaultBaseUri = "https://api-internal.service.example";

        public virtual string BaseUri
        {
            get;
            protected set;
        }

        public Uris(string baseUri = DefaultBaseUri)
        {
            BaseUri = baseUri;
        }
    }

    public static class UrisHelper
    {
        public static string AssembleUri(string baseUri,
            [CallerMemberName] string propertyName = "") => $"{baseUri}/{propertyName}".ToLower();

        public static string ToFullApiUri(this string uri, string baseUri)
        {
            if (!uri.StartsWith(baseUri))
            {
                // A slash is added only when neither side has one, so "h" and "x" give "h/x".
                var separator = !baseUri.EndsWith("/") && !uri.StartsWith("/") ? "/" : String.Empty;
                return $"{baseUri}{separator}{uri}";
            }

            return uri;
        }
    }
}
