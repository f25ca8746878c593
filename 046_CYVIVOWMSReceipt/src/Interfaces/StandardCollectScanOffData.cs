using CYVIVO.WMS.Interfaces.Datas;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 标准单据收货进入离散界面扫描采集返回的数据
    /// </summary>
    [Serializable]
    public class StandardCollectScanOffData : CollectDataBase
    {
        /// <summary>
        /// 是否箱号标签
        /// </summary>
        public bool IsInPackingLabel { get; set; }

        /// <summary>
        /// 工单送货通知单明细 一对多Sn
        /// </summary>
        public List<CollectDataBase> SnListData { get; set; } = new List<CollectDataBase>();
    }
}
