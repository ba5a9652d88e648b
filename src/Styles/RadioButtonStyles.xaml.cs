/*
 * Backs a compiled XAML resource dictionary, and Preserve keeps its members from being stripped by
 * the linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class RadioButtonStyles : ResourceDictionary
    {
        public RadioButtonStyles()
        {
            // Loads the compiled XAML entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
