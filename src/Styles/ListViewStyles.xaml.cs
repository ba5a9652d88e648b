/*
 * Code-behind for a compiled XAML resource dictionary, with members kept from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENTETOR.APP.Styles
{
    [Preserve(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ListViewStyles : ResourceDictionary
    {
        #region - 构造函数 -
        public ListViewStyles()
        {
            // Fills the dictionary from its paired XAML markup; without this call it stays empty.
            InitializeComponent();
        }
        #endregion
    }
}
