/*
 * Id and name of the company that owns a gateway.
 */
namespace Renvano.Common.Internal.Api.Contracts.V1_0.Gateways
{
    public class OwningCompanyReadDto
    {
        public long ID { get; set; }
        public string Name { get; set; }
    }
}
