/*
 * Extends UserServerModel with address, contact, product and service-area fields. It has no
 * JsonProperty attributes, so its members bind by their C# property names; Id and UserId are
 * separate long values.
 */
namespace ZENTETOR.APP.Models.Server
{
    public class ManufacturerServerModel : UserServerModel
    {
        public string Address { get; set; }
        public int AuditStatus { get; set; }
        public string Certificate { get; set; }
        public string Contact { get; set; }
        public long Id { get; set; }
        public string IdCard { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string ProductImage { get; set; }
        public string Products { get; set; }
        public string ServiceArea { get; set; }
        public string ServiceAreaCode { get; set; }
        public long UserId { get; set; }
    }
}
