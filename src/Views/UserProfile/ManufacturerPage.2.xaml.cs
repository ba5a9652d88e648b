using Syncfusion.XForms.Buttons;
using System;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.ViewModels.Base;
using ZENTETOR.APP.Views.Templates;
using ZENTETOR.APP.Views.UserProfile.RegisterPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.UserProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\UserProfile\\ManufacturerPage.xaml")]
    public partial class ManufacturerPage : ContentPage
    {
        public ManufacturerPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        async void OnRegisterBtnClicked(object sender, EventArgs e)
        {
            // Nothing is saved or navigated unless IsValid passes; that method is part of this
            // partial class.
            if (IsValid())
            {
                var vm = (RegisterViewModel)this.BindingContext;
                // Any exception from saving or navigating is swallowed, so a failed attempt leaves
                // the user on this page with no message.
                try
                {
                    // When IsPresent is set, the manufacturer details are saved directly and the
                    // role is not consulted, so no further registration page is shown.
                    if (vm.IsPresent)
                        await vm.AddManufacturerInfoAsync();
                    else
                    {
                        // Role 2 continues to distributor registration and role 3 to engineer
                        // registration, both handed the same view model so the entered details
                        // carry over; any other role saves the manufacturer details here.
                        switch (vm.User.Role.Id)
                        {
                            case 2:
                                await Navigation.PushAsync(new DistributorRegisterPage(vm), false);
                                break;
                            case 3:
                                await Navigation.PushAsync(new EngineerRegisterPage(vm), false);
                                break;
                            default:
                                await vm.AddManufacturerInfoAsync();
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private ControlTemplate CreatePageTemplate()
        {
            return new ControlTemplate(() =>
            {
                var backButton = new SfButton { StyleId = "backButton" };
                // The command is bound through the page's BindingContext, so the back button
                // follows whatever view model is set on the page.
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: manufacturerPage));
                backButton.SetValue(SfButton.CommandParameterProperty, manufacturerPage);
                backButton.SetDynamicResource(VisualElement.StyleProperty, "IconButtonStyle");
                backButton.SetDynamicResource(SfButton.TextProperty, "Back");

                var titleView = new TitleView();
                titleView.SetValue(TitleView.TitleProperty, "厂家");
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout { Spacing = 0d };
                layout.Children.Add(titleView);
                layout.Children.Add(new ContentPresenter());
                return layout;
            });
        }

        private DataTemplate CreateProfileTemplate()
        {
            return new DataTemplate(() =>
            {
                var profileTemplate = new ProfileTemplate();
                // Gives the profile template the page's view model, since the template's own
                // binding context is its data item.
                profileTemplate.SetBinding(ProfileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: manufacturerPage));
                return profileTemplate;
            });
        }
    }
}
