using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Views;

namespace ZENTETOR.APP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// 文件服务器地址, ends with '/' (documents are appended to it)
        /// </summary>
        public static string FileHost = "http://127.0.0.1:5080/";

        /// <summary>
        /// Navigation without animation.
        /// </summary>
        public const bool ANIMATED_FALSE = false;

        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();
        }
    }
}
