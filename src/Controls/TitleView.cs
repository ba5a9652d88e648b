/*
 * Lays out a row 48 high with three columns: an Auto column for the leading view, a Star column
 * with the centered title label, and an Auto column for the trailing view. Title reaches the label
 * through a binding. Changes to LeadingView or TrailingView move views in and out of the grid
 * through Place.
 */
using Xamarin.Forms;

namespace ZENTETOR.APP.Controls
{
    /// <summary>
    /// 页面标题栏: the leading view, the title and the trailing view in one row.
    /// </summary>
    public class TitleView : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleView), string.Empty);

        public static readonly BindableProperty LeadingViewProperty =
            BindableProperty.Create(nameof(LeadingView), typeof(View), typeof(TitleView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((TitleView)bindable).Place((View)oldValue, (View)newValue, 0));

        public static readonly BindableProperty TrailingViewProperty =
            BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(TitleView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((TitleView)bindable).Place((View)oldValue, (View)newValue, 2));

        private readonly Grid grid;

        public TitleView()
        {
            var titleLabel = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            // Set as a dynamic resource, so the label follows later changes to the TitleLabelStyle
            // entry.
            titleLabel.SetDynamicResource(StyleProperty, "TitleLabelStyle");
            // Uses this as the binding source instead of the BindingContext, so the label shows
            // whatever is set on Title, whatever the data context is.
            titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            grid = new Grid
            {
                Padding = new Thickness(8, 0),
                HeightRequest = 48,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            grid.Children.Add(titleLabel, 1, 0);
            Content = grid;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public View LeadingView
        {
            get => (View)GetValue(LeadingViewProperty);
            set => SetValue(LeadingViewProperty, value);
        }

        public View TrailingView
        {
            get => (View)GetValue(TrailingViewProperty);
            set => SetValue(TrailingViewProperty, value);
        }

        /// <summary>
        /// Removes the old view before adding the new one, so each side column holds at most one
        /// view, and setting null only removes. Example: changing LeadingView from A to B removes
        /// A, then adds B at column 0, row 0.
        /// </summary>
        private void Place(View oldView, View newView, int column)
        {
            if (oldView != null)
            {
                grid.Children.Remove(oldView);
            }

            if (newView != null)
            {
                grid.Children.Add(newView, column, 0);
            }
        }
    }
}
