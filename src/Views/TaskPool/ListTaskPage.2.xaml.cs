using Syncfusion.ListView.XForms;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListTaskPage : ContentPage
    {
        /// <summary>
        /// The page sets no BindingContext itself, so every list, refresh and empty-state binding
        /// depends on the caller assigning one.
        /// </summary>
        public ListTaskPage()
        {
            InitializeComponent();
        }
    }
}
