using Syncfusion.ListView.XForms;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ListTaskPage : ContentPage
    {
    }
}
