/*
 * Holds one page of a paged server reply: a total count and the listed items.
 */
using System.Collections.Generic;

namespace ZENTETOR.APP.Models.Rest
{
    /// <summary>
    /// 分页数据 {"total", "data"}
    /// </summary>
    public class PagerData<T>
    {
        public long Total { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance has a usable list.
        /// </summary>
        public List<T> Data { get; set; } = new List<T>();
    }
}
