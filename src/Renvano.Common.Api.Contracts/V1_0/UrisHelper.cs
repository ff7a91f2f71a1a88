/*
 * Builds endpoint addresses that can hold an id placeholder, and reuses the shared prefixing
 * helper.
 */
using System;
using System.Runtime.CompilerServices;

namespace Renvano.Common.Api.Contracts.V1_0
{
    public static class UrisHelper
    {
        public static string AssembleUri(string baseUri, bool useId, [CallerMemberName]string propertyName = "")
        {
            if (!useId)
            {
                return $"{baseUri}/{propertyName}".ToLower();
            }

            // Doubled braces emit a literal {0}, so base "h" with property Items gives
            // "h/{0}/items", ready for string.Format.
            return $"{baseUri}/{{0}}/{propertyName}".ToLower();
        }

        public static string ToFullApiUri(this string uri, string baseUri)
        {
            return Renvano.Common.Api.Contracts.UrisHelper.ToFullApiUri(uri, baseUri);
        }
    }
}
