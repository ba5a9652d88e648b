namespace ZENTETOR.APP.Interfaces
{
    /// <summary>
    /// 平台相关的实现, registered by each platform through DependencyService.
    /// </summary>
    public interface IPlatformImplement
    {
        /// <summary>
        /// 关闭应用
        /// </summary>
        void CloseApp();
    }
}
