/*
 * Alert summary; IsCalculusAppSubscribed is nullable, so it can be true, false or left unset.
 */
using System.Reflection.Metadata.Ecma335;

namespace Renvano.Common.Internal.Api.Contracts.Models
{
    public class AlertData
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool AllowCalculusAppSubscribe { get; set; }
        public bool? IsCalculusAppSubscribed { get; set; }
    }
}
