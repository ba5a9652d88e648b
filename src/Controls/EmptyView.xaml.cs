/*
 * Code-behind for a ContentView whose visual tree is built from markup by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace ZENTETOR.APP.Controls
{
    public partial class EmptyView : ContentView
    {
        public EmptyView()
        {
            InitializeComponent();
        }
    }
}
