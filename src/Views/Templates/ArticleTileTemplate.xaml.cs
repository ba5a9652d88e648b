/*
 * A Grid-based tile whose layout comes from compiled XAML. It exposes a one-way bindable object,
 * null by default, for a context other than its own BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class ArticleTileTemplate : Grid
    {
        public ArticleTileTemplate()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty ParentBindingContextProperty = BindableProperty.Create(nameof(ParentBindingContext), typeof(object), typeof(ArticleTileTemplate), null, BindingMode.OneWay);
        public object ParentBindingContext
        {
            get => GetValue(ParentBindingContextProperty);
            set
            {
                // Equal values return early, so no change is raised. Bindings call SetValue
                // directly and skip this check.
                if (Equals(ParentBindingContext, value)) return;
                SetValue(ParentBindingContextProperty, value);
                OnPropertyChanged(nameof(ParentBindingContext));
            }
        }
    }
}
