namespace ZENTETOR.APP.Models.Enums
{
    /// <summary>
    /// 任务类型 (the name is the info page's title)
    /// </summary>
    public enum TaskType
    {
        厂家任务 = 1,
        施工任务 = 2,
        加工任务 = 3
    }
}
