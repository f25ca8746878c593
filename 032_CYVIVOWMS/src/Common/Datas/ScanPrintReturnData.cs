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
using CYVIVO.Packages;
using System.Collections.Generic;

namespace CYVIVO.WMS.Common.Datas
{ 
    /// <summary>
    /// 封箱标签打印数据
    /// </summary>
    [Serializable]
    public class ScanPrintReturnData
    {
        /// <summary>
        /// 模板Id
        /// </summary>
        public double TemplateId { get; set; }
        /// <summary>
        /// 箱号，核销后的返修有回仓时有这个数据
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 封箱标签集合，核销后的返修有回仓时有这个数据
        /// </summary>
        public List<PackingLabelEx> PackingLabels { get; set; }
    }
}
