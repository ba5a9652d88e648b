/*
 * Resource dictionary built from compiled XAML; Preserve keeps its members from linker stripping.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class EntryStyles : ResourceDictionary
    {
        public EntryStyles()
        {
            // Adds the XAML-declared resources to this dictionary.
            InitializeComponent();
        }
    }
}
