/*
 * Code-behind for a profile page: the constructor loads the XAML, turns on the iOS safe area, sets
 * the profile image and, if no binding context exists, attaches a new view model that gets a
 * reference back to the page. Appearing runs the view model's load, and disappearing hides the
 * loading indicator.
 */
using System;
using Syncfusion.ListView.XForms;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.ViewModels.UserProfile;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace ZENTETOR.APP.Views.UserProfile
{
    public partial class UserProfilePage : ContentPage
    {
        public UserProfilePage()
        {
            InitializeComponent();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            ProfileImage.Source = "https://media.example/Content/avatar/01.png";

            // A binding context already set by the XAML or a caller is kept; only an unset one is
            // replaced.
            if (BindingContext == null)
            {
                var viewModel = new UserProfilePageViewModel();
                BindingContext = viewModel;
                viewModel.ContentPage = this;
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is UserProfilePageViewModel viewModel)
            {
                await viewModel.OnLoad();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs on every disappearance, so the indicator is hidden even if loading has not
            // finished.
            LoadingUtil.Hide();
        }
    }
}
