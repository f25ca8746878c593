using System;
using System.Collections.Generic;
using CYVIVO.LES.Interfaces.Datas;

namespace CYVIVO.EventMessages.WMS.Inventory
{
    /// <summary>
    /// 生产退料回写仓储库存的服务
    /// </summary>
    public interface IMesReturnItem
    {
        /// <summary>
        /// 按退料标签更新库存并生成退料入库单，返回生成的入库单Id
        /// </summary>
        List<double> UpdateInventoryByReturnItem(MesReturnItemData mesReturnItemData, ReturnData returnData, bool isTransfer);

        /// <summary>
        /// 按入库单更新ERP库存
        /// </summary>
        void UpdateInventoryByErp(List<double> AsnIdList);
    }

    /// <summary>
    /// 生产退料数据
    /// </summary>
    [Serializable]
    public class MesReturnItemData
    {
        /// <summary>
        /// 操作员工编码
        /// </summary>
        public string EmpCode { get; set; }

        /// <summary>
        /// 退料标签
        /// </summary>
        public List<ReturnLabelData> returnLabelList { get; set; } = new List<ReturnLabelData>();
    }
}
