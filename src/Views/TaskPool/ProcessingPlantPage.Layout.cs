/*
 * Builds a scrollable detail view in code from small helper methods. Each info row is an Auto/Star
 * grid with a fixed title and a value label bound to a DataModel path, followed by a BoxView
 * separator. Styles, converters and icon values are read through FindResource once, during the
 * build, so those resources must already be in place when InitializeComponent runs. The phone
 * rows, the receive-time row and the three buttons are shown or hidden by bound view-model flags.
 */
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ProcessingPlantPage : ContentPage
    {
        /// <summary>
        /// Set by InitializeComponent; each of the two grids is also the command parameter of its
        /// own tap gesture.
        /// </summary>
        private ProcessingPlantPage processingPlantPage;
        private Grid NotificationGrid;
        private Grid CallReleasePhoneGrid;

        /// <summary>
        /// Builds the whole layout in code; every binding path resolves against the page's
        /// BindingContext, which is set elsewhere, so nothing shows until it is assigned.
        /// </summary>
        private void InitializeComponent()
        {
            processingPlantPage = this;
            SetDynamicResource(BackgroundColorProperty, "Gray-Bg");
            NavigationPage.SetHasNavigationBar(this, false);
            ControlTemplate = CreatePageTemplate();

            var stackLayout = new StackLayout { Spacing = 0 };

            stackLayout.Children.Add(CreateInfoGrid("任务编号", CreateValueLabel("DataModel.TaskNo", null)));
            stackLayout.Children.Add(CreateSeparator());

            stackLayout.Children.Add(CreateInfoGrid("服务范围", CreateValueLabel("DataModel.ServiceScopeText", null)));
            stackLayout.Children.Add(CreateSeparator());

            stackLayout.Children.Add(CreateInfoGrid("区域", CreateValueLabel("DataModel.Area", "TaskPoolAreaConverter")));
            stackLayout.Children.Add(CreateSeparator());

            NotificationGrid = CreateInfoGrid("需求时间", CreateValueLabel("DataModel.RequiredTime", "DateTimeFormatConverter"));
            NotificationGrid.GestureRecognizers.Add(CreateTapGesture("NotificationCommand", NotificationGrid));
            stackLayout.Children.Add(NotificationGrid);
            stackLayout.Children.Add(CreateSeparator());

            stackLayout.Children.Add(CreateInfoGrid("需求内容", CreateValueLabel("DataModel.Requirement", null)));
            stackLayout.Children.Add(CreateSeparator());

            var imageList = new SfListView
            {
                Margin = new Thickness(0),
                AutoFitMode = AutoFitMode.DynamicHeight,
                HeightRequest = 64,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsScrollBarVisible = false,
                IsStickyHeader = false,
                ItemSpacing = new Thickness(0),
                Orientation = Syncfusion.ListView.XForms.Orientation.Horizontal,
                SelectionBackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ItemTemplate = CreateProfileTemplate()
            };
            imageList.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            imageList.SetValue(Grid.ColumnSpacingProperty, 0d);
            imageList.SetValue(Grid.RowSpacingProperty, 0d);
            imageList.SetBinding(SfListView.ItemsSourceProperty, "Images");
            var imageGrid = new Grid { Padding = new Thickness(16), ColumnSpacing = 16 };
            imageGrid.Children.Add(imageList);
            stackLayout.Children.Add(imageGrid);
            stackLayout.Children.Add(CreateSeparator());

            CallReleasePhoneGrid = new Grid { Padding = new Thickness(16), ColumnSpacing = 5 };
            CallReleasePhoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            CallReleasePhoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            CallReleasePhoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            CallReleasePhoneGrid.SetBinding(IsVisibleProperty, "CallReleasePhoneVisible");
            CallReleasePhoneGrid.GestureRecognizers.Add(CreateTapGesture("CallPhoneCommand", CallReleasePhoneGrid));
            CallReleasePhoneGrid.Children.Add(CreateTitleLabel("发布人电话"), 0, 0);
            CallReleasePhoneGrid.Children.Add(CreateValueLabel("DataModel.Phone", null), 2, 0);
            var phoneIconLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)FindResource("IconLabelStyle"),
                Text = (string)FindResource("Phone"),
                TextColor = (Color)FindResource("Green")
            };
            CallReleasePhoneGrid.Children.Add(phoneIconLabel, 1, 0);
            stackLayout.Children.Add(CallReleasePhoneGrid);
            var phoneSeparator = CreateSeparator();
            phoneSeparator.SetBinding(IsVisibleProperty, "CallReleasePhoneVisible");
            stackLayout.Children.Add(phoneSeparator);

            var callReceivedPhoneGrid = CreateInfoGrid("接单人电话", CreateValueLabel("DataModel.ReceivedPhone", null));
            callReceivedPhoneGrid.SetBinding(IsVisibleProperty, "CallReceivedPhoneVisible");
            callReceivedPhoneGrid.GestureRecognizers.Add(CreateTapGesture("CallReceivedPhoneCommand", callReceivedPhoneGrid));
            stackLayout.Children.Add(callReceivedPhoneGrid);

            var receivedGrid = CreateInfoGrid("接单时间", CreateValueLabel("DataModel.ReceivedDate", "DateTimeFormatConverter"));
            receivedGrid.SetBinding(IsVisibleProperty, new Binding("SubmitVisible", converter: (IValueConverter)FindResource("ReverseBoolConverter")));
            stackLayout.Children.Add(receivedGrid);
            var receivedSeparator = CreateSeparator();
            receivedSeparator.SetBinding(IsVisibleProperty, new Binding("SubmitVisible", converter: (IValueConverter)FindResource("ReverseBoolConverter")));
            stackLayout.Children.Add(receivedSeparator);

            stackLayout.Children.Add(CreateButtonGrid("SubmitVisible", "SubmitCommand", "我要接单"));
            stackLayout.Children.Add(CreateButtonGrid("CallReceivedPhoneVisible", "ResetTaskCommand", "撤销接单"));
            stackLayout.Children.Add(CreateButtonGrid("CloseTaskVisible", "CloseTaskCommand", "关闭任务"));

            Content = new ScrollView { Content = stackLayout };
        }

        private Grid CreateInfoGrid(string title, Label valueLabel)
        {
            var grid = new Grid { Padding = new Thickness(16), ColumnSpacing = 16 };
            // With Auto then Star, the title takes its text width and the value column gets the
            // rest, where End alignment pushes the text to the right edge.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Children.Add with a column and a row places the title in column 0 and the value in
            // column 1 of the only row.
            grid.Children.Add(CreateTitleLabel(title), 0, 0);
            grid.Children.Add(valueLabel, 1, 0);
            return grid;
        }

        private Label CreateTitleLabel(string title)
        {
            var label = new Label { Text = title };
            // Unlike the other styles here, this one is a dynamic resource, so titles follow later
            // changes to TitleLabelStyle, while value styles are read once.
            label.SetDynamicResource(StyleProperty, "TitleLabelStyle");
            return label;
        }

        private Label CreateValueLabel(string path, string converterKey)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)FindResource("DescriptionLabelStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            // A null key means the label shows the bound value's default string form with no
            // conversion.
            var converter = converterKey == null ? null : (IValueConverter)FindResource(converterKey);
            // With no explicit Source, the binding resolves against the BindingContext the label
            // inherits from the page.
            label.SetBinding(Label.TextProperty, new Binding(path, converter: converter));
            return label;
        }

        private BoxView CreateSeparator()
        {
            // Each call builds a new BoxView because a view can have only one parent in the stack.
            return new BoxView { Style = (Style)FindResource("HorizontalSeparatorStyle") };
        }

        /// <summary>
        /// The tapped grid itself is sent as the command parameter, so the bound command receives
        /// the view rather than data.
        /// </summary>
        private TapGestureRecognizer CreateTapGesture(string commandPath, Grid parameter)
        {
            var tapGesture = new TapGestureRecognizer { CommandParameter = parameter };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tapGesture;
        }

        /// <summary>
        /// Visibility is bound per grid, so the accept and close buttons can each be hidden
        /// independently by their view-model flags.
        /// </summary>
        private Grid CreateButtonGrid(string visiblePath, string commandPath, string text)
        {
            var grid = new Grid { Padding = new Thickness(16), ColumnSpacing = 16 };
            grid.SetBinding(IsVisibleProperty, visiblePath);
            var button = new SfButton
            {
                Margin = new Thickness(0, 0, 0, 0),
                Style = (Style)FindResource("GradientButtonStyle"),
                Text = text,
                WidthRequest = 200
            };
            button.SetBinding(SfButton.CommandProperty, commandPath);
            grid.Children.Add(button);
            return grid;
        }

        /// <summary>
        /// Page resources are searched before application resources, so a page-level key overrides
        /// an app-wide one; a key found in neither yields null, which the callers' casts pass on as
        /// a null style or converter, or fail on for value types like Color.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
