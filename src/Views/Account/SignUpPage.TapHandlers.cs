/*
 * Two tap handlers for the sign-up page: one takes a small camera photo and stores its path in the
 * view model's Photo; the other opens the policy page modally and copies its result into IsAgreed.
 */
using ZENTETOR.APP.ViewModels;
using ZENTETOR.APP.ViewModels.Account;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ZENTETOR.APP.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    public partial class SignUpPage : ContentPage
    {
        private async void TakePhotoRecognizer_ClickedAsync(object sender, System.EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DialogUtil.Alert("没有找到摄像头");
                return;
            }
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "Photo",
                Name = $"{System.DateTime.Now.Ticks}.jpg",
                SaveToAlbum = false,
                PhotoSize = PhotoSize.Small
            });
            // A null file means the camera was cancelled, and Photo keeps its old value.
            if (file == null)
                return;
            ((SignUpPageViewModel)BindingContext).Photo = file.Path;
            // Only the path string is kept, so the MediaFile is disposed once its path has been
            // read.
            file.Dispose();
        }

        private async void CheckRecognizer_ClickedAsync(object sender, System.EventArgs e)
        {
            var page = new ReadPolicyPage();
            // The handler is attached before the push so that any result raised while the modal
            // page is open reaches IsAgreed.
            page.OnReadResult += result => ((SignUpPageViewModel)BindingContext).IsAgreed = result;
            await Navigation.PushModalAsync(page, App.ANIMATED_FALSE);
        }
    }
}
