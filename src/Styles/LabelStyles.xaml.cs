/*
 * Builds a resource dictionary from its paired XAML, which is compiled at build time and kept from
 * linker trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class LabelStyles : ResourceDictionary
    {
        public LabelStyles()
        {
            // Fills the dictionary from the XAML markup; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
