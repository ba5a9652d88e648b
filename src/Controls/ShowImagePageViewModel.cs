/*
 * View model for a popup that shows one image and offers close and delete commands. Both commands
 * dismiss the popup through ContentPage's navigation; delete first hands ImagePath to the hosting
 * ShowImagePopupPage so it can remove the image. Property setters raise change notifications only
 * when the value actually changes.
 */
using ZENTETOR.APP.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;

namespace ZENTETOR.APP.Controls
{
    public class ShowImagePageViewModel : BaseViewModel
    {
        private string image;
        private Command _closeCommand;
        private Command _deleteCommand;

        public ShowImagePageViewModel()
        {
            CloseCommand = new Command(async () =>
            {
                // ContentPage must be set by the time either command runs.
                await ContentPage.Navigation.PopPopupAsync();
            });

            DeleteCommand = new Command(OnDeleteClicked);
        }

        private async void OnDeleteClicked()
        {
            // If the bound page is not a ShowImagePopupPage, removal is skipped but the popup
            // still closes.
            if (ContentPage is ShowImagePopupPage popup)
            {
                popup.InvokeRemove(ImagePath);
            }

            await ContentPage.Navigation.PopPopupAsync();
        }

        public string ImagePath
        {
            get => image;
            set
            {
                // Ordinal comparison, so a path differing only in case counts as new and notifies.
                if (String.Equals(image, value, StringComparison.Ordinal))
                {
                    return;
                }

                image = value;
                OnPropertyChanged(nameof(ImagePath));
            }
        }

        public Command CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }

                _closeCommand = value;
                OnPropertyChanged(nameof(CloseCommand));
            }
        }

        public Command DeleteCommand
        {
            get => _deleteCommand;
            set
            {
                if (Equals(_deleteCommand, value))
                {
                    return;
                }

                _deleteCommand = value;

                OnPropertyChanged(nameof(DeleteCommand));
            }
        }
    }
}
