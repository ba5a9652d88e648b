/*
 * Code-behind for a XAML page: the constructor turns on the iOS safe area and assigns the page
 * template and both image lists' item templates, then the first appearance creates the view model
 * and awaits its load.
 */
using System;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.ViewModels.UserProfile;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Views.UserProfile;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Controls;

namespace ZENTETOR.APP.Views.UserProfile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManufacturerPage : ContentPage
	{
		public ManufacturerPage()
		{
			InitializeComponent();
			On<iOS>().SetUseSafeArea(true);
			ControlTemplate = CreatePageTemplate();
			CertificateImageListView.ItemTemplate = CreateProfileTemplate();
			ProductImageListView.ItemTemplate = CreateProfileItemTemplate();
		}
		protected async override void OnAppearing()
		{
			base.OnAppearing();
			// Only the first appearance builds and loads the view model; later appearances reuse
			// it.
			if (this.BindingContext == null)
			{
				var viewModel = new ManufacturerPageViewModel(this);
				this.BindingContext = viewModel;
				await viewModel.OnLoad();
			}
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Hides the loading indicator on leaving the page so it is not left showing.
			LoadingUtil.Hide();
		}
	}
}
