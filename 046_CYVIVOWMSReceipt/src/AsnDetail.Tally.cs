/*
 * Adds a nullable DC received quantity to each notice line. It also adds a method that writes the
 * line's number, item, receiving location and that location's automated-storage and temporary
 * flags into a shared result list, keyed by the line's Id.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt.Interfaces;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 码盘理货（收货后）用到的明细字段与返回数据
    /// </summary>
    public partial class AsnDetail
    {
        [Label("DC收货数量")]
        public static readonly Property<decimal?> DCCollectQtyProperty = P<AsnDetail>.Register(e => e.DCCollectQty);
        /// <summary>DC收货数量：码盘理货后记下的实收数量</summary>
        public decimal? DCCollectQty
        {
            get { return this.GetProperty(DCCollectQtyProperty); }
            set { this.SetProperty(DCCollectQtyProperty, value); }
        }

        /// <summary>
        /// 把本明细写入码盘理货的返回数据（每个明细一行：行号、物料、收货库位及其是否立库、暂存）
        /// </summary>
        public void UpdateAsnDiskNoDTO(List<DiskAsnDetailData> rst)
        {
            var data = rst.FirstOrDefault(p => p.AsnDetailId == this.Id);
            // A later call for the same line finds its earlier row and overwrites its fields, so
            // repeated calls do not add a second row for one line Id.
            if (data == null) rst.Add(data = new DiskAsnDetailData { AsnDetailId = this.Id });
            data.LineNo = this.LineNo;
            data.ItemId = this.ItemId;
            data.LocCode = this.ReceiveStorageLocationCode;
            data.IsLiKu = this.IsAutomatedStorage;
            data.IsTempLoc = this.ReceiveStorageLocationIsTemporary;
        }
    }
}
