using System;

namespace CYVIVO.LES.Interfaces.Datas
{
    /// <summary>
    /// 退料可选库位
    /// </summary>
    [Serializable]
    public class ReturnLocData
    {
        /// <summary>
        /// 库位Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 库位编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 库位名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 库位所属的ERP子仓Id
        /// </summary>
        public double? ToErpWarehouseId { get; set; }
    }
}
