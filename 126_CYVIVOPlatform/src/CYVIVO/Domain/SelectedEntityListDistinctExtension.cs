using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 投影查询结果（ToList() 读出的选择的值）上的去重
    /// </summary>
    public static class SelectedEntityListDistinctExtension
    {
        /// <summary>
        /// 按选择的值去重（如 Select(p =&gt; p.Phone).ToList().Distinct() 得到不重复的电话）
        /// </summary>
        public static IEnumerable<TResult> Distinct<T, TResult>(this SelectedEntityList<T, TResult> list) where T : Entity
        {
            return list.ToList().Distinct();
        }
    }
}
