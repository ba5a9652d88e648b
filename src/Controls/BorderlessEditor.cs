using Xamarin.Forms;

namespace ZENTETOR.APP.Controls
{
    /// <summary>
    /// 无边框多行输入框 (BorderlessEditorStyle targets it)
    /// </summary>
    public class BorderlessEditor : Editor
    {
    }
}
