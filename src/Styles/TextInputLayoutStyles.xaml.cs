/*
 * Code-behind for a compiled XAML resource dictionary that holds styles; it is kept from linker
 * stripping.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class TextInputLayoutStyles : ResourceDictionary
    {
        public TextInputLayoutStyles()
        {
            // Loads the compiled XAML so the styles exist before the dictionary is merged or used.
            InitializeComponent();
        }
    }
}
