/*
 * Popup page that shows one image item through a view model set as its binding context, and raises
 * an event so the opener can react to removal. The item's path is handed to the view model each
 * time the page appears and reset to null when it disappears.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;
using Plugin.Media;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.Models.Client;
using Acr.UserDialogs;
using System.IO;

namespace ZENTETOR.APP.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowImagePopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private readonly ImageItemModel imageItem;

        public ShowImagePopupPage()
        {
            InitializeComponent();
            var viewModel = new ShowImagePageViewModel();
            viewModel.ContentPage = this;
            BindingContext = viewModel;
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so the view model is bound before the
        /// item is stored.
        /// </summary>
        public ShowImagePopupPage(ImageItemModel item, bool allowDelete = true)
            : this()
        {
            imageItem = item;
            if (!allowDelete)
            {
                deleteButton.IsVisible = false;
            }
        }

        public delegate void RemoveHandler(ImageItemModel item);
        public event RemoveHandler OnRemove;
        /// <summary>
        /// The path argument is not used; subscribers receive the item given to the constructor.
        /// </summary>
        public void InvokeRemove(string path)
        {
            OnRemove?.Invoke(imageItem);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is ShowImagePageViewModel viewModel)
            {
                viewModel.ImagePath = imageItem.Path;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (BindingContext is ShowImagePageViewModel viewModel)
            {
                // Clearing the path here lets the next appearance set it again from the item.
                viewModel.ImagePath = null;
            }
        }
    }
}
