/*
 * A selectable option whose property setters raise PropertyChanged through the woven interface, so
 * bound views refresh on change.
 */
using Newtonsoft.Json;

using PropertyChanged;

namespace ZENTETOR.APP.Models.Server
{
    [AddINotifyPropertyChangedInterface]
    public class OptionsModel
    {
        [JsonProperty("text")]
        public string Text { get; set; }
        /// <summary>
        /// The JSON key "id" is mapped onto Value, not onto a property named Id.
        /// </summary>
        [JsonProperty("id")]
        public string Value { get; set; }
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
        /// <summary>
        /// Has no JSON attribute, so it holds local checked state alongside the server fields.
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
