using System.Collections.Generic;

namespace CYVIVO.APS.Common.BinarySorts
{
    /// <summary>
    /// 自定义扩展的排序比较器接口
    /// </summary>
    /// <typeparam name="T">比较的数据类型</typeparam>
    /// <typeparam name="D">比较的文本类型</typeparam>
    public interface ICustomComparer<T, D> : IComparer<T>
    {
        /// <summary>
        /// 定制比较
        /// </summary>
        /// <param name="x">比较的数据文本</param>
        /// <param name="y">比较的数据对象</param>        
        /// <returns></returns>
        int CompareData(D x, T y);

    }
}
