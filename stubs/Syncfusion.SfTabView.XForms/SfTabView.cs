// Stand-in for Syncfusion.XForms.TabView.SfTabView, SfTabItem and SelectionIndicatorSettings
// (Syncfusion.SfTabView.XForms): a Grid holding every SfTabItem (a ContentView) as a real child, so the page's
// BindingContext reaches all tab contents; only the item at SelectedIndex is visible (the host switches tabs by setting it).
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    }

    public class SelectionIndicatorSettings : Element
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double AnimationDuration { get; set; }
    }

    [ContentProperty(nameof(Items))]
    public class SfTabView : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0,
            propertyChanged: (b, o, n) => ((SfTabView)b).ShowSelected());

        public SfTabView()
        {
            Items.CollectionChanged += (s, e) =>
            {
                Children.Clear();
                foreach (var item in Items)
                    Children.Add(item);
                ShowSelected();
            };
        }

        public ObservableCollection<SfTabItem> Items { get; } = new ObservableCollection<SfTabItem>();
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        /// <summary>
        /// VisibleHeaderCount and SelectionIndicatorSettings are only stored here, and no header
        /// strip with each item's Title is drawn, unlike Syncfusion's SfTabView, which lays out its
        /// tab headers and selection indicator from them.
        /// </summary>
        public double VisibleHeaderCount { get; set; }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; }

        void ShowSelected()
        {
            for (var i = 0; i < Items.Count; i++)
                Items[i].IsVisible = i == SelectedIndex;
        }
    }
}
