/*
 * Builds in code the view trees for the page's templates: a frame with a title bar and back button
 * above a content presenter, and a checkbox per service-scope item. PageTemplateFactory reads
 * root.processingPlantReleasePage, so root must be set before LoadDataTemplate runs.
 */
using Xamarin.Forms;
using ZENTETOR.APP.Controls;
using Syncfusion.XForms.Buttons;

namespace ZENTETOR.APP.Views.ReleaseTask
{
    public partial class ProcessingPlantReleasePage : ContentPage
    {
        // 页面模板：标题栏（返回按钮）+ 内容
        private sealed class PageTemplateFactory
        {
            internal ProcessingPlantReleasePage root;

            internal object LoadDataTemplate()
            {
                var backButton = new SfButton();
                backButton.StyleId = "backButton";
                // The command is bound through the page's BindingContext, so it follows view-model
                // changes, while the parameter below is a fixed page instance.
                backButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.BackButtonCommand", source: root.processingPlantReleasePage));
                backButton.SetValue(SfButton.CommandParameterProperty, root.processingPlantReleasePage);
                backButton.Style = (Style)Application.Current.Resources["IconButtonStyle"];
                backButton.Text = (string)Application.Current.Resources["Back"];

                var titleView = new TitleView();
                titleView.SetValue(TitleView.TitleProperty, "发布加工任务");
                titleView.SetValue(TitleView.LeadingViewProperty, backButton);

                var layout = new StackLayout();
                layout.Spacing = 0d;
                layout.Children.Add(titleView);
                // The ContentPresenter is where the page's own content appears, directly under the
                // title bar since spacing is zero.
                layout.Children.Add(new ContentPresenter());
                return layout;
            }
        }

        // 服务范围列表项：复选框
        private sealed class ServiceScopeItemTemplateFactory
        {
            internal object LoadDataTemplate()
            {
                var checkBox = new SfCheckBox();
                checkBox.SetBinding(ToggleButton.TextProperty, new Binding("Text"));
                // TwoWay makes ticking the box write IsChecked back to the bound item.
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
                return checkBox;
            }
        }

        private sealed partial class ItemTemplateFactory
        {
            internal ProcessingPlantReleasePage root;
            internal object[] parentValues;
        }
    }
}
