using System;
using CYVIVO.Domain;

namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 批量生成实体主键：按实体类型从主键序列中取号（序列一次预留一段号，连续取号无需每次访问数据库），
    /// 用于在批量保存前先给大量新实体分配 Id。
    /// </summary>
    public class QuickGenerateIdHelper
    {
        /// <summary>
        /// 为实体类型 T 取一个新的主键
        /// </summary>
        public double GetNewId<T>()
        {
            return IdGenerator.Next(typeof(T));
        }
    }
}
