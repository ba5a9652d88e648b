/*
 * Resource dictionary whose entries come from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class EditorStyles : ResourceDictionary
    {
        public EditorStyles()
        {
            // Without this call, the dictionary stays empty.
            InitializeComponent();
        }
    }
}
