/*
 * Middle level of the province tree. Attributes bind lowercase JSON keys; areaList and children
 * both hold area entries, so either key can carry them.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ZENTETOR.APP.Models.Server
{
    public class ChinaProvinceCity
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("areaList")]
        public List<ChinaProvinceCityArea> AreaList { get; set; }
        [JsonProperty("children")]
        public List<ChinaProvinceCityArea> Children { get; set; }
    }
}
