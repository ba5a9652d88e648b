namespace ZENTETOR.APP.Models.Rest
{
    /// <summary>
    /// 服务器返回的数据 {"success", "message", "data"}
    /// </summary>
    public class ResponseData<T>
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
        /// <summary>
        /// HTTP 401: the stored login is no longer valid.
        /// </summary>
        public bool Unauthorized { get; set; }
    }
}
