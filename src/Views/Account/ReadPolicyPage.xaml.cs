/*
 * Shows a policy PDF in a modal page and reports whether the user accepted it: the constructor
 * binds a view model if none is set and hooks the viewer events, appearing triggers the view
 * model's load, and the OK or Cancel button raises OnReadResult before closing the modal.
 */
using System;
using Syncfusion.SfPdfViewer.XForms;
using ZENTETOR.APP.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadPolicyPage : ContentPage
    {
        public ReadPolicyPage()
        {
            InitializeComponent();

            // Only creates a view model when the XAML set none, and gives it a back-reference to
            // this page.
            if (BindingContext is null)
            {
                var vm = new ReadPolicyViewModel();
                BindingContext = vm;
                vm.ContentPage = this;
            }
            pdfViewerControl.DocumentLoaded += PdfViewerControl_DocumentLoaded;
            pdfViewerControl.PageChanged += PdfViewerControl_PageChanged;
        }

        void PdfViewerControl_PageChanged(object sender, PageChangedEventArgs args)
        {

        }

        void PdfViewerControl_DocumentLoaded(object sender, EventArgs args)
        {
            // Moves the viewer to the first page once a document finishes loading.
            pdfViewerControl.PageNumber = 1;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, not only the first.
            if (BindingContext is ReadPolicyViewModel vm)
                await vm.OnLoad();
        }

        public delegate void ReadResult(bool result);

        /// <summary>
        /// Subscribers get true from OK and false from Cancel, raised before the modal is popped.
        /// </summary>
        public event ReadResult OnReadResult;

        private void OnCancelClicked(object sender, EventArgs e)
        {
            OnReadResult?.Invoke(false);

            this.Navigation.PopModalAsync();
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            OnReadResult?.Invoke(true);

            this.Navigation.PopModalAsync();
        }
    }
}
