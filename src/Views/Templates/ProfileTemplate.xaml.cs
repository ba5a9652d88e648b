/*
 * A list cell built from compiled XAML that carries a bindable ParentBindingContext, an object
 * held separately from the cell's own item.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileTemplate : ViewCell
    {
        public static readonly BindableProperty ParentBindingContextProperty = BindableProperty.Create("ParentBindingContext", typeof(object), typeof(ProfileTemplate));
        public ProfileTemplate()
        {
            InitializeComponent();
        }
        public object ParentBindingContext
        {
            get { return GetValue(ParentBindingContextProperty); }
            set
            {
                // Returns early when the value equals the current one, so repeated assignments
                // raise no change notification.
                if (object.Equals(ParentBindingContext, value)) return;
                SetValue(ParentBindingContextProperty, value);
                OnPropertyChanged("ParentBindingContext");
            }
        }
    }
}
