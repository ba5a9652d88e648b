/*
 * Backs a resource dictionary whose entries come from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameStyles : ResourceDictionary
    {
        public FrameStyles()
        {
            // Loads the markup-declared entries, so this must run on construction.
            InitializeComponent();
        }
    }
}
