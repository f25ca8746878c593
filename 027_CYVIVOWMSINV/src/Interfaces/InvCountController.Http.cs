/*
 * Helpers for the count HTTP queries: they build an entity query, let the caller refine it, and
 * wrap the results, plus element conversion and a 200 result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using CYVIVO.Core.Common;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 盘点的 HTTP 查询（待盘点单据、明细、二次复盘）用到的查询与结果
    /// </summary>
    public partial class InvCountController
    {
        /// <summary>
        /// 按条件查询全部实体
        /// </summary>
        protected Task<EntityList<T>> QueryAllAsync<T>(Action<IEntityQueryer<T>> query) where T : Entity
        {
            var q = Query<T>();
            query?.Invoke(q);
            // The query runs synchronously, and Task.FromResult only wraps the finished list.
            return Task.FromResult(q.ToList());
        }

        /// <summary>
        /// 按条件查询一页实体（页号从 1 开始）及总条数
        /// </summary>
        protected Task<PageList<T>> QueryPageAsync<T>(Action<IEntityQueryer<T>> query, int index, int size) where T : Entity
        {
            var q = Query<T>();
            query?.Invoke(q);
            // The total is counted on the filtered query before paging, so it covers all matching
            // rows, not just one page.
            var total = q.Count();
            return Task.FromResult(new PageList<T>(q.ToList(new PagingInfo(index, size)), total));
        }

        /// <summary>
        /// 把各元素转换为 T（如前端传来的文本Id）
        /// </summary>
        protected static List<T> ConvertElementType<T>(IEnumerable values)
        {
            // Null elements are dropped and each value is converted through its string form, so
            // "12" and 12 both give 12 for double. A value that cannot be converted throws.
            return values == null ? new List<T>() : values.Cast<object>().Where(v => v != null).Select(v => (T)Convert.ChangeType(v.ToString(), typeof(T))).ToList();
        }

        /// <summary>
        /// 成功的 HTTP 结果（200，结果为 value）
        /// </summary>
        protected ActionResult Ok(object value)
        {
            return new OkObjectResult(value);
        }
    }
}
