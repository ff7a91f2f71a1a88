/*
 * Companies by id and name, using a nested Company class; Companies is null until assigned.
 */
using System.Collections.Generic;

namespace Renvano.Common.Internal.Api.Contracts.V1_0.Gateways
{
    public class CompaniesReadListDto
    {
        public class Company
        {
            public long ID { get; set; }
            public string Name { get; set; }
        }

        public List<Company> Companies { get; set; }
    }
}
