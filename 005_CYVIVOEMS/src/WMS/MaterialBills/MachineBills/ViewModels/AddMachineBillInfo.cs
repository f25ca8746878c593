using CYVIVO.EMS.WMS.MaterialBills.MachineBills.Configs;
using System.Collections.Generic;

namespace CYVIVO.EMS.WMS.MaterialBills.MachineBills.ViewModels
{

    /// <summary>
    /// 添加单据的数据
    /// </summary>
    [System.Serializable]
    public class AddMachineBillInfo
    {
        /// <summary>
        /// 领料单对象
        /// </summary>
        public MachineBill MachineBill { get; set; }

        /// <summary>
        /// 明细集合
        /// </summary>
        public List<MaterialBillDetail> MaterialBillDetailList { get; set; }
    }
}
