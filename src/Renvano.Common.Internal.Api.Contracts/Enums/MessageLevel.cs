/*
 * Severity levels spaced by ten, rising from Information to CriticalError; Information is the
 * default.
 */
namespace Renvano.Common.Internal.Api.Contracts.Enums
{
    public enum MessageLevel
    {
        Information = 0,
        Warning = 10,
        Error = 20,
        CriticalError = 30
    }
}
