/*
 * Leaf of the province tree: an area code and name bound from lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace ZENTETOR.APP.Models.Server
{
    public class ChinaProvinceCityArea
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
