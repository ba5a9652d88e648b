/*
 * Extends UserServerModel with address, contact, photos, identity-card image, install and service
 * scope, and service-area fields. It has no JsonProperty attributes, so its members bind by their
 * C# names. Photos and IdCardImage are single strings.
 */
namespace ZENTETOR.APP.Models.Server
{
    public class ProcessingPlantServerModel : UserServerModel
    {
        public string Address { get; set; }
        public int AuditStatus { get; set; }
        public string Certificate { get; set; }
        public string Contact { get; set; }
        public long Id { get; set; }
        public string IdCard { get; set; }
        public string IdCardImage { get; set; }
        public string InstallScope { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Photos { get; set; }
        public string ServiceArea { get; set; }
        public string ServiceAreaCode { get; set; }
        public string ServiceScope { get; set; }
        public long UserId { get; set; }
    }
}
