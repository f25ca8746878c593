using System;
using System.Collections.Generic;

namespace CYVIVO.Resources.WipResources.Models
{
    /// <summary>
    /// 产线（生产资源）查询信息
    /// </summary>
    [Serializable]
    public class WipResourceQueryInfo
    {
        /// <summary>
        /// 页码（从1开始，为空时取第1页）
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 每页条数（为空时不分页）
        /// </summary>
        public int? PageSize { get; set; }

        /// <summary>
        /// 车间Id列表
        /// </summary>
        public List<double?> WorkShopIdList { get; set; } = new List<double?>();
    }
}
