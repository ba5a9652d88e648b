/*
 * Lets the user pick service areas in a popup: on appearing it splits the stored comma-separated
 * codes and passes them to the bound view model's load, callers raise OnClose with a name and code
 * through InvokeOnClose, and disappearing hides the loading indicator.
 */
#pragma warning disable 1591

namespace ZENTETOR.APP.Views.UserProfile {
	
	
	/// <summary>
	/// ServiceAreaPopupPage
	/// </summary>
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class ServiceAreaPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage {
		
		private string _selectedCode;

		public delegate void CloseDelegateHandler(string name, string code);

		public event CloseDelegateHandler OnClose;

		
		public ServiceAreaPopupPage () 
		{
			this.InitializeComponent ();
			
			#region Fix for ios safe area
			{
				global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<global::Xamarin.Forms.PlatformConfiguration.iOS>(), true);
			}
			#endregion
		}

		public ServiceAreaPopupPage(string selectedCode) : this() {
			// Null is stored as empty so OnAppearing can split it; "A,B" yields codes A and B.
			_selectedCode = selectedCode ?? string.Empty;
		}
        protected override async void OnAppearing()
        {
			base.OnAppearing();

			if(BindingContext is ZENTETOR.APP.ViewModels.UserProfile.ServiceAreaPopupPageViewModel viewmodel) {
				 await viewmodel.OnLoad(_selectedCode.Split(','));
			}
        }

		public void InvokeOnClose(string name, string code) {
            // Does nothing when no handler is subscribed.
            OnClose?.Invoke(name, code);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
			ZENTETOR.APP.Common.LoadingUtil.Hide();
        }
	}
}

#pragma warning restore 1591
