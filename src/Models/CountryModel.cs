/*
 * Holds a country name and its read-only list of state names; the Preserve attribute stops the
 * linker from stripping its members.
 */
using System.Collections.Generic;

using Xamarin.Forms.Internals;

namespace ZENTETOR.APP.Models
{
    [Preserve(AllMembers = true)]
    public class CountryModel
    {
        public string Country { get; set; }
        public IReadOnlyCollection<string> States { get; set; }
    }
}
