using System;

namespace CYVIVO.WCS.Commom.Datas
{
    /// <summary>
    /// 仓库信息（接口返回）
    /// </summary>
    [Serializable]
    public class WarehouseData
    {
        /// <summary>
        /// 当前用户
        /// </summary>
        public double UserId { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName { get; set; }
    }
}
