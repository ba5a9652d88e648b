namespace ZENTETOR.APP.Models.Enums
{
    /// <summary>
    /// 会员类型
    /// </summary>
    public enum MemberType
    {
        普通会员 = 0,
        VIP会员 = 1
    }
}
