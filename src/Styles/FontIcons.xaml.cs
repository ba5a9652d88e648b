/*
 * Backs a resource dictionary whose entries are declared in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontIcons : ResourceDictionary
    {
        public FontIcons()
        {
            // Adds the markup's entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
