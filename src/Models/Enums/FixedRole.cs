namespace ZENTETOR.APP.Models.Enums
{
    /// <summary>
    /// 用户固定角色 (ChooseRolePage passes "20"/"30"/"40" to Enum.Parse)
    /// </summary>
    public enum FixedRole
    {
        仅注册账号 = 10,
        加工厂 = 20,
        施工队 = 30,
        厂家 = 40
    }
}
