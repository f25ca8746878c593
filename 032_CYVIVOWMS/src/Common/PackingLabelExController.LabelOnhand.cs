/*
 * Finds the lot and LPN stock that holds an item label. It matches the label text to a serial row
 * and passes that row's location, item, lot and stock attributes to the inventory controller.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 物料标签所在的批次LPN库存（按序列号的库位、物料、批次、LPN、货主、项目、任务、状态、扩展属性），无序列号或无库存时返回 null
        /// </summary>
        public virtual LotLpnOnhand GetLotLpnOnhand(ItemLabel itemLabel)
        {
            var label = itemLabel.Label;
            // The item label's text is compared with the serial number, and the first matching row
            // is used.
            var sn = Query<PackingLabelSn>().Where(p => p.Sn == label).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // A label with no serial row, or a serial row without a storage location, returns null
            // before any stock lookup.
            if (sn == null || sn.StorageLocationId == null) return null;
            var param = new InvOptionalParam()
            {
                Lpn = sn.Lpn,
                ProjectNo = sn.ProjectNo,
                StorerCode = sn.StorerCode,
                TaskNo = sn.TaskNo,
                State = sn.OnhandState,
                ItemExtProp = sn.ItemExtProp,
            };
            return AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(sn.StorageLocationId.Value, sn.ItemId, sn.Lot, param);
        }
    }
}
