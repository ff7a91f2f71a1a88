/*
 * User record with names, contact fields, default project and company ids, a settings string and
 * audit fields.
 */
using System;

namespace Renvano.Common.Internal.Api.Contracts.User
{
    public class UserData
    {
        public long ID { get; set; }
        public string AspNetUserID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public long AddressID { get; set; }
        public string PhoneNumber { get; set; }
        public long DefaultProjectID { get; set; }
        public long DefaultCompanyID { get; set; }
        public string Settings { get; set; }
        public string AddedBy { get; set; }
        public DateTime? AddedOn { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Computed rather than stored; C# concatenates null as empty, so a first name A with a
        /// null last name gives "A " with a trailing space.
        /// </summary>
        public string FullName => FirstName + " " + LastName;

        public DateTimeOffset? DeletedOn { get; set; }
    }
}
