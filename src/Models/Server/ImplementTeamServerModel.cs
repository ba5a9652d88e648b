/*
 * Extends UserServerModel with audit status, identity, certificate and service-area fields. Unlike
 * the China* models it has no JsonProperty attributes, so its members bind by their C# names;
 * ServiceArea and ServiceAreaCode are kept as separate strings.
 */
using System;

namespace ZENTETOR.APP.Models.Server
{
    public class ImplementTeamServerModel : UserServerModel
    {
        public int AuditStatus { get; set; }
        public string Certificate { get; set; }
        public long Id { get; set; }
        public string IdCard { get; set; }
        public string InstallScope { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string ServiceArea { get; set; }
        public string ServiceAreaCode { get; set; }
        public string ServiceScope { get; set; }
        public int Type { get; set; }
        public long UserId { get; set; }
        public string IdCardImage { get; set; }
    }
}
