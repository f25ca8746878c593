/*
 * Pairs a package number with a whole-unit quantity, one count per box.
 */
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
    /// 箱内数量
    /// </summary>
    public class PackageLabelCount
    {
        public string PackageNo { set; get; }
        /// <summary>
        /// Declared as int, so fractional quantities cannot be held.
        /// </summary>
        public int Qty { get; set; }
    }
}
