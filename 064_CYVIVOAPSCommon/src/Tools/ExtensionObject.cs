using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;
namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 对象扩展方法
    /// </summary>
    public static class ExtensionObject
    {
        /// <summary>
        /// 把实体列表转换为其基类型列表
        /// </summary>
        /// <typeparam name="S">源类型</typeparam>
        /// <typeparam name="T">目标类型</typeparam>
        /// <param name="sourceList">源列表</param>
        /// <returns></returns>
        public static List<T> ToDefineList<S, T>(this IList<S> sourceList) where S : DataEntity, T
        {
            List<T> result = new List<T>();
            result.AddRange((IEnumerable<T>)sourceList.ToList());
            return result;
        }
    }
}
