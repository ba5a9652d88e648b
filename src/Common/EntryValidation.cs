namespace ZENTETOR.APP.Common
{
    /// <summary>
    /// 输入框自检规则 (BorderlessEntry.Validation): Text must not be empty, Phone a mobile number,
    /// Password a valid password.
    /// </summary>
    public enum EntryValidation
    {
        None,
        Text,
        Phone,
        Password
    }
}
