/*
 * Stacks rows bound to DataModel fields, an image list and three flag-gated buttons. Tappable rows
 * pass their own Grid to the bound command, and the named grids are registered in the page's name
 * scope.
 */
using System.Reflection;

using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZENTETOR.APP.Views.TaskPool
{
    public partial class ManufacturerTaskInfoPage : global::Xamarin.Forms.ContentPage
    {
        private ManufacturerTaskInfoPage manufacturerTaskInfoPage;
        private Grid AvailableGrid;
        private Grid NotificationGrid;
        private Grid CallReleasePhoneGrid;

        /// <summary>
        /// Builds the whole layout in code; the page has no XAML file.
        /// </summary>
        private void InitializeComponent()
        {
            object StaticResource(string key) => Application.Current.Resources[key];

            Grid ConfigureInfoGrid(Grid grid)
            {
                grid.Padding = new Thickness(16);
                grid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                };
                grid.ColumnSpacing = 16;
                return grid;
            }

            void AddTapCommand(Grid grid, string commandPath, Grid parameter)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                tap.CommandParameter = parameter;
                grid.GestureRecognizers.Add(tap);
            }

            Label CreateTitleLabel(string text)
            {
                var label = new Label();
                Grid.SetColumn(label, 0);
                label.SetDynamicResource(VisualElement.StyleProperty, "TitleLabelStyle");
                label.Text = text;
                return label;
            }

            Label CreateDescriptionLabel(int column, string path, string converterKey = null)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Style = (Style)StaticResource("DescriptionLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(label, column);
                var converter = converterKey == null ? null : (IValueConverter)StaticResource(converterKey);
                label.SetBinding(Label.TextProperty, new Binding(path, converter: converter));
                return label;
            }

            BoxView CreateSeparator()
            {
                return new BoxView { Style = (Style)StaticResource("HorizontalSeparatorStyle") };
            }

            Grid CreateButtonGrid(string visiblePath, string commandPath, string text)
            {
                var grid = new Grid { Padding = new Thickness(16), ColumnSpacing = 16 };
                grid.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
                var button = new SfButton { Margin = new Thickness(0, 0, 0, 0) };
                button.SetBinding(SfButton.CommandProperty, commandPath);
                button.Style = (Style)StaticResource("GradientButtonStyle");
                button.Text = text;
                button.WidthRequest = 200;
                grid.Children.Add(button);
                return grid;
            }

            manufacturerTaskInfoPage = this;
            AvailableGrid = new Grid();
            NotificationGrid = new Grid();
            CallReleasePhoneGrid = new Grid();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("manufacturerTaskInfoPage", this);
            if (StyleId == null) StyleId = "manufacturerTaskInfoPage";
            nameScope.RegisterName("AvailableGrid", AvailableGrid);
            if (AvailableGrid.StyleId == null) AvailableGrid.StyleId = "AvailableGrid";
            nameScope.RegisterName("NotificationGrid", NotificationGrid);
            if (NotificationGrid.StyleId == null) NotificationGrid.StyleId = "NotificationGrid";
            nameScope.RegisterName("CallReleasePhoneGrid", CallReleasePhoneGrid);
            if (CallReleasePhoneGrid.StyleId == null) CallReleasePhoneGrid.StyleId = "CallReleasePhoneGrid";

            SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-Bg");
            NavigationPage.SetHasNavigationBar(this, false);

            ControlTemplate = CreatePageTemplate();

            var stackLayout = new StackLayout { Spacing = 0 };
            var scrollView = new ScrollView();

            var taskNoGrid = ConfigureInfoGrid(new Grid());
            AddTapCommand(taskNoGrid, "AvailableCommand", AvailableGrid);
            taskNoGrid.Children.Add(CreateTitleLabel("任务编号"));
            taskNoGrid.Children.Add(CreateDescriptionLabel(1, "DataModel.TaskNo"));
            stackLayout.Children.Add(taskNoGrid);
            stackLayout.Children.Add(CreateSeparator());

            ConfigureInfoGrid(AvailableGrid);
            AddTapCommand(AvailableGrid, "AvailableCommand", AvailableGrid);
            AvailableGrid.Children.Add(CreateTitleLabel("厂家概述"));
            AvailableGrid.Children.Add(CreateDescriptionLabel(1, "DataModel.ManufacturerContent"));
            stackLayout.Children.Add(AvailableGrid);
            stackLayout.Children.Add(CreateSeparator());

            var areaGrid = ConfigureInfoGrid(new Grid());
            areaGrid.Children.Add(CreateTitleLabel("区域"));
            areaGrid.Children.Add(CreateDescriptionLabel(1, "DataModel.Area", "TaskPoolAreaConverter"));
            stackLayout.Children.Add(areaGrid);
            stackLayout.Children.Add(CreateSeparator());

            ConfigureInfoGrid(NotificationGrid);
            AddTapCommand(NotificationGrid, "NotificationCommand", NotificationGrid);
            NotificationGrid.Children.Add(CreateTitleLabel("需求时间"));
            NotificationGrid.Children.Add(CreateDescriptionLabel(1, "DataModel.RequiredTime", "DateTimeFormatConverter"));
            stackLayout.Children.Add(NotificationGrid);
            stackLayout.Children.Add(CreateSeparator());

            var requirementGrid = ConfigureInfoGrid(new Grid());
            requirementGrid.Children.Add(CreateTitleLabel("需求内容"));
            requirementGrid.Children.Add(CreateDescriptionLabel(1, "DataModel.Requirement"));
            stackLayout.Children.Add(requirementGrid);
            stackLayout.Children.Add(CreateSeparator());

            var imagesGrid = new Grid { Padding = new Thickness(16), ColumnSpacing = 16 };
            var imagesListView = new SfListView
            {
                Margin = new Thickness(0),
                AutoFitMode = AutoFitMode.DynamicHeight,
                HeightRequest = 64,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsScrollBarVisible = false,
                IsStickyHeader = false,
                ItemSpacing = new Thickness(0),
                Orientation = global::Syncfusion.ListView.XForms.Orientation.Horizontal,
                SelectionBackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            imagesListView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            imagesListView.SetValue(Grid.ColumnSpacingProperty, 0d);
            imagesListView.SetValue(Grid.RowSpacingProperty, 0d);
            imagesListView.SetBinding(SfListView.ItemsSourceProperty, "Images");
            imagesListView.ItemTemplate = CreateProfileItemTemplate();
            imagesGrid.Children.Add(imagesListView);
            stackLayout.Children.Add(imagesGrid);
            stackLayout.Children.Add(CreateSeparator());

            CallReleasePhoneGrid.Padding = new Thickness(16);
            CallReleasePhoneGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            };
            CallReleasePhoneGrid.ColumnSpacing = 5;
            CallReleasePhoneGrid.SetBinding(VisualElement.IsVisibleProperty, "CallReleasePhoneVisible");
            AddTapCommand(CallReleasePhoneGrid, "CallPhoneCommand", CallReleasePhoneGrid);
            CallReleasePhoneGrid.Children.Add(CreateTitleLabel("发布人电话"));
            CallReleasePhoneGrid.Children.Add(CreateDescriptionLabel(2, "DataModel.Phone"));
            var phoneIconLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)StaticResource("IconLabelStyle"),
                Text = (string)StaticResource("Phone"),
                TextColor = (Color)StaticResource("Green")
            };
            Grid.SetColumn(phoneIconLabel, 1);
            CallReleasePhoneGrid.Children.Add(phoneIconLabel);
            stackLayout.Children.Add(CallReleasePhoneGrid);
            var phoneSeparator = CreateSeparator();
            phoneSeparator.SetBinding(VisualElement.IsVisibleProperty, "CallReleasePhoneVisible");
            stackLayout.Children.Add(phoneSeparator);

            var callReceivedPhoneGrid = ConfigureInfoGrid(new Grid());
            callReceivedPhoneGrid.SetBinding(VisualElement.IsVisibleProperty, "CallReceivedPhoneVisible");
            AddTapCommand(callReceivedPhoneGrid, "CallReceivedPhoneCommand", callReceivedPhoneGrid);
            callReceivedPhoneGrid.Children.Add(CreateTitleLabel("接单人电话"));
            callReceivedPhoneGrid.Children.Add(CreateDescriptionLabel(1, "DataModel.ReceivedPhone"));
            stackLayout.Children.Add(callReceivedPhoneGrid);

            var receivedDateGrid = ConfigureInfoGrid(new Grid());
            receivedDateGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("SubmitVisible", converter: (IValueConverter)StaticResource("ReverseBoolConverter")));
            receivedDateGrid.Children.Add(CreateTitleLabel("接单时间"));
            receivedDateGrid.Children.Add(CreateDescriptionLabel(1, "DataModel.ReceivedDate", "DateTimeFormatConverter"));
            stackLayout.Children.Add(receivedDateGrid);
            var receivedDateSeparator = CreateSeparator();
            receivedDateSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("SubmitVisible", converter: (IValueConverter)StaticResource("ReverseBoolConverter")));
            stackLayout.Children.Add(receivedDateSeparator);

            stackLayout.Children.Add(CreateButtonGrid("SubmitVisible", "SubmitCommand", "我要接单"));
            stackLayout.Children.Add(CreateButtonGrid("CallReceivedPhoneVisible", "ResetTaskCommand", "撤销接单"));
            stackLayout.Children.Add(CreateButtonGrid("CloseTaskVisible", "CloseTaskCommand", "关闭任务"));

            scrollView.Content = stackLayout;
            Content = scrollView;
        }
    }
}
