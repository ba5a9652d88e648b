/*
 * Builds the release task page from compiled XAML and binds it to a ReleaseTaskSwitchViewModel
 * that is given this page.
 */
using ZENTETOR.APP.ViewModels.ReleaseTask;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.ReleaseTask
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReleaseTaskPage : ContentPage
    {
        public ReleaseTaskPage ()
        {
            InitializeComponent ();

            // Runs after InitializeComponent, so a binding context already set by the XAML is kept
            // rather than replaced.
            if (BindingContext == null)
            {
                BindingContext = new ReleaseTaskSwitchViewModel() { ContentPage = this };
            }
        }
    }
}
