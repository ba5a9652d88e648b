/*
 * Top level of a province → city → area tree read from JSON. Attributes bind lowercase JSON keys;
 * cityList and children both hold city entries.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ZENTETOR.APP.Models.Server
{
    public class ChinaProvince
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("cityList")]
        public List<ChinaProvinceCity> CityList { get; set; }
        [JsonProperty("children")]
        public List<ChinaProvinceCity> Children { get; set; }
    }
}
