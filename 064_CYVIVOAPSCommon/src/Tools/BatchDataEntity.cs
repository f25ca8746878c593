/*
 * Reserves a list of new primary keys for one entity type by calling the id generator once per
 * key.
 */
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 批量数据的主键分配
    /// </summary>
    public static class BatchDataEntity
    {
        /// <summary>
        /// 为实体类型 T 一次取 count 个新主键
        /// </summary>
        public static List<double> GetBatchEntityId<T>(int count)
        {
            // A zero or negative count gives an empty list rather than the exception a negative
            // capacity would throw.
            var ids = new List<double>(count > 0 ? count : 0);
            for (int i = 0; i < count; i++)
            {
                ids.Add(IdGenerator.Next(typeof(T)));
            }
            return ids;
        }
    }
}
