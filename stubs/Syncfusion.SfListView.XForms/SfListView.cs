// Stand-in for Syncfusion.ListView.XForms.SfListView (Syncfusion.SfListView.XForms): a Grid that realizes ItemTemplate
// (a View, a ViewCell or a DataTemplateSelector) once per item of ItemsSource, one row (or column when Horizontal)
// each, and again whenever the collection changes. SendItemTapped(item) runs TapCommand with an ItemTappedEventArgs;
// LoadMore() runs LoadMoreCommand(LoadMoreCommandParameter). Nothing loads more by itself.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        Height,
        DynamicHeight,
    }

    public enum LoadMoreOption
    {
        Auto,
    }

    public enum LoadMorePosition
    {
        Bottom,
    }

    public enum Orientation
    {
        Vertical,
        Horizontal,
    }

    public class LinearLayout
    {
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    public class SfListView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView),
            propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged(o, n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView),
            propertyChanged: (b, o, n) => ((SfListView)b).Realize());
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView));
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfListView));
        public static readonly BindableProperty LoadMoreCommandParameterProperty = BindableProperty.Create(nameof(LoadMoreCommandParameter), typeof(object), typeof(SfListView));
        /// <summary>
        /// IsBusy, SelectionBackgroundColor, IsScrollBarVisible and FocusBorderThickness only hold
        /// values, and nothing here reads them. The real list draws its busy indicator, selection
        /// color, scroll bar and focus border from them.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfListView), false);
        public static readonly BindableProperty SelectionBackgroundColorProperty = BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.Default);
        public static readonly BindableProperty IsScrollBarVisibleProperty = BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(SfListView), true);
        public static readonly BindableProperty FocusBorderThicknessProperty = BindableProperty.Create(nameof(FocusBorderThickness), typeof(Thickness), typeof(SfListView), default(Thickness));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public object LoadMoreCommandParameter { get => GetValue(LoadMoreCommandParameterProperty); set => SetValue(LoadMoreCommandParameterProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public Thickness FocusBorderThickness { get => (Thickness)GetValue(FocusBorderThicknessProperty); set => SetValue(FocusBorderThicknessProperty, value); }

        /// <summary>
        /// These plain properties are never read either. Rows get no spacing, no auto-fit sizing,
        /// no sticky header and no load-more view, all of which the real list applies from these
        /// settings.
        /// </summary>
        public AutoFitMode AutoFitMode { get; set; }
        public Thickness ItemSpacing { get; set; }
        public LoadMoreOption LoadMoreOption { get; set; }
        public LoadMorePosition LoadMorePosition { get; set; }
        public DataTemplate LoadMoreTemplate { get; set; }
        public LinearLayout LayoutManager { get; set; }
        public bool IsStickyHeader { get; set; }
        public Orientation Orientation { get; set; }

        public void SendItemTapped(object item)
        {
            var args = new ItemTappedEventArgs(item);
            if (TapCommand != null && TapCommand.CanExecute(args))
                TapCommand.Execute(args);
        }

        public void LoadMore()
        {
            if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(LoadMoreCommandParameter))
                LoadMoreCommand.Execute(LoadMoreCommandParameter);
        }

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            Realize();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Realize();

        void Realize()
        {
            // Every change clears all rows and builds them again from the first item. Views made
            // for earlier items are dropped, whereas the real list keeps and reuses its item
            // views.
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            var index = 0;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                if (content is ViewCell cell)
                {
                    cell.BindingContext = item;
                    content = cell.View;
                }
                if (!(content is View view))
                    continue;
                view.BindingContext = item;
                if (Orientation == Orientation.Horizontal)
                    SetColumn(view, index++);
                else
                    SetRow(view, index++);
                Children.Add(view);
            }
        }
    }
}
