using Xamarin.Forms;
using ZENTETOR.APP.Common;

namespace ZENTETOR.APP.Controls
{
    /// <summary>
    /// 无边框输入框. Validation names the kind of text the entry takes; the form's view model
    /// checks the text.
    /// </summary>
    public class BorderlessEntry : Entry
    {
        public EntryValidation Validation { get; set; }
    }
}
