using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Packages;
using System.Collections.Generic;

namespace CYVIVO.WMS.Common.Datas
{ 
    /// <summary>
    /// 单据分配包装箱号传输数据
    /// </summary>
    [Serializable]
    public class BillAssignPackageData
    {
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo { get; set;}
        /// <summary>
        /// 包装箱号集合
        /// </summary>
        public List<string> PkgNos { get; set; } = new List<string>();
        /// <summary>
        /// 待取消分配的包装箱号集合
        /// </summary>
        public List<string> CancelPkgNos { get; set; } = new List<string>();
        /// <summary>
        /// 选中的单据行号集合
        /// </summary>
        public List<string> SelectLineNos { get; set; } = new List<string>();
    }
}
