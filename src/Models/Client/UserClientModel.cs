namespace ZENTETOR.APP.Models.Client
{
    /// <summary>
    /// 用户表单模型基类: the forms declare their own fields; the base only carries BaseClientModel's
    /// change notice and validation hooks.
    /// </summary>
    public class UserClientModel : BaseClientModel
    {
    }
}
