using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.WMS.Common.Datas
{ 
    /// <summary>
    /// 托盘数据
    /// </summary>
    [Serializable]
    public class PalletData
    {
        /// <summary>
        /// 父号
        /// </summary>
        public string ParentNo { set; get; }
        /// <summary>
        /// 子号
        /// </summary>
        public string PalletNo { get; set; }      
    }
}
