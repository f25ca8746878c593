/*
 * Supports moving scanned material labels from one work order to another. CheckInputParamas loads
 * and verifies the labels. Then, for each label, LaItemCheck or WoNoChange appends it to move-data
 * objects that the caller owns and this class only fills. Both paths share AddLabel, which also
 * writes the target work order and, when given, the employee and enterprise onto the onhand data.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.LES.WorkOrderMaterialtransfes
{
    /// <summary>
    /// 工单挪料：扫描的物料标签从原工单挪到目标工单
    /// </summary>
    public class WorkOrderMaterialtransfeController : DomainController
    {
        /// <summary>
        /// 取扫描的标签（含物料）；未传标签或有标签不存在时不可挪料
        /// </summary>
        public virtual EntityList<ItemLabel> CheckInputParamas(List<double> barcodeIds)
        {
            if (barcodeIds == null || barcodeIds.Count == 0) throw new ValidationException("没有传入标签".L10N());
            var labels = Resolve<ItemLabelController>().GetItemLabelsByIds(barcodeIds);
            // Distinct reports a repeated id only once, but duplicate input is not itself
            // rejected. For example, ids 1, 2, 2, 5 with labels found for 1 and 2 give missing =
            // [5], and the message names 5.
            var missing = barcodeIds.Distinct().Where(id => labels.All(p => p.Id != id)).ToList();
            if (missing.Any()) throw new ValidationException("标签Id【{0}】不存在".L10nFormat(string.Join(",", missing)));
            return labels;
        }

        /// <summary>
        /// 电子料挪料：标签记入挪料库存数据，工单退料单随后冲销
        /// </summary>
        public virtual void LaItemCheck(string empCode, double? enterpriseId, MesMoveUpdateOnhandData moveOnhandData, ItemLabel label, double? woId)
        {
            // Unlike WoNoChange, this adds nothing to serial-number move data, only to the onhand
            // data.
            AddLabel(empCode, enterpriseId, moveOnhandData, label, woId);
        }

        /// <summary>
        /// 非电子料挪料：标签记入挪料库存数据，并记入挪料标签（原工单备料单退回、目标工单备料单新建）
        /// </summary>
        public virtual void WoNoChange(double? woId, string empCode, double? enterpriseId, MesMoveUpdateOnhandData moveOnhandData, MoveSnData moveSnData, ItemLabel label)
        {
            AddLabel(empCode, enterpriseId, moveOnhandData, label, woId);
            // The return entry takes its work order from the label, which is the order the
            // material leaves, while AddLabel above set the target woId. IsFail is the inverse of
            // IsQualified.
            moveSnData.ReturnSnDatas.Add(new ReturnSnData
            {
                Sn = label.Label,
                Qty = label.RemainQty,
                SourceStorageLocationId = label.StorageLocationId,
                SourceWarehouseCode = label.WarehouseCode,
                SourceWarehouseId = label.WarehouseId,
                IsFail = !label.IsQualified,
                WoNo = label.WorkOrderNo,
                WoId = label.WorkOrderId
            });
        }

        private static void AddLabel(string empCode, double? enterpriseId, MesMoveUpdateOnhandData moveOnhandData, ItemLabel label, double? woId)
        {
            // Overwritten on every call, even with null. By contrast, the employee code and
            // enterprise below keep their earlier values when null is passed.
            moveOnhandData.WoId = woId;
            if (empCode != null) moveOnhandData.EmpCode = empCode;
            if (enterpriseId != null) moveOnhandData.EnterpriseId = enterpriseId;
            // A label with no warehouse id is recorded with WarehouseId 0.
            moveOnhandData.LabelDatas.Add(new MesLabelData
            {
                LabelNo = label.Label,
                WarehouseId = label.WarehouseId ?? 0,
                WarehouseCode = label.WarehouseCode,
                StorageLocationId = label.StorageLocationId,
                Qty = label.RemainQty,
                IsFail = !label.IsQualified
            });
        }
    }
}
