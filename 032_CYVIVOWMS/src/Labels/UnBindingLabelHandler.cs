/*
 * Defines packing-label records for a parent/child label tree and a handler that detaches a batch
 * of labels from their parent labels. Execute filters the requested numbers and stores them in
 * _unBindingNoDic. LoadData then builds lookup dictionaries from LabelTreeDic, which is either
 * fetched through the DAO or reused if a caller set it beforehand. VaildateUnBindingLabels can
 * throw before anything is written. UnBindingPackingLabels updates the database and the same
 * in-memory objects, and RemoveUnbindingParents trims LabelTreeDic afterwards. The dictionaries
 * are instance fields shared by these steps, so the steps must run in the order Execute calls
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Piles;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// Common fields for every label record; Code is a read-only alias of No, so it cannot be set
    /// on its own.
    /// </summary>
    [Serializable]
    public class LabelBaseData
    {
        /// <summary>
        /// 条码Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 条码编码
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 条码编码（同 No）
        /// </summary>
        public string Code => No;
        /// <summary>
        /// 条码上级条码编码
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 条码起始数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 跟单条码Id
        /// </summary>
        public double RootId { get; set; }
        /// <summary>
        /// 是否作废标记
        /// </summary>
        public bool IsScrapped { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId { get; set; }
        /// <summary>
        /// 包材是否特殊条码
        /// </summary>
        public bool IsSequence { get; set; }
        /// <summary>
        /// 是否混装
        /// </summary>
        public bool IsMixPacking { get; set; }
        /// <summary>
        /// 创建人Id
        /// </summary>
        public double CreateBy { get; set; }
    }
    /// <summary>
    /// Adds lot, source-document and packaging-rule data to the base label, with LotId resolved
    /// lazily from Lot.
    /// </summary>
    [Serializable]
    public class LabelBaseDataExt : LabelBaseData
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// _lotIdSet separates "not looked up yet" from "looked up and found nothing", so a lot
        /// number with no match is not queried again on every read.
        /// </summary>
        private double? _lotId; private bool _lotIdSet;
        /// <summary>
        /// 批次Id（未赋值时按批次号查得）
        /// </summary>
        public double? LotId
        {
            get
            {
                // On the first read only, a null or empty Lot gives null without a query;
                // otherwise the lot is fetched by number through LotController, and a missing lot
                // also caches null.
                if (!_lotIdSet)
                {
                    _lotId = string.IsNullOrEmpty(Lot) ? null : AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(Lot)?.Id;
                    _lotIdSet = true;
                }
                return _lotId;
            }
            // Assigning any value, null included, marks the id as set, so the getter never queries
            // after an explicit assignment.
            set { _lotId = value; _lotIdSet = true; }
        }
        /// <summary>
        /// 来源类型Id
        /// </summary>
        public double? PackingTypeId { get; set; }
        /// <summary>
        /// 拓展属性包材值  以#分割
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 拓展属性包材编码 以#分割
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo { get; set; }
        /// <summary>
        /// 来源单据ID
        /// </summary>
        public double? SourceId { get; set; }
        /// <summary>
        /// 来源单据数据
        /// </summary>
        public string SourceData { get; set; }
        /// <summary>
        /// 装箱规则Id
        /// </summary>
        public double? ItemPackageRuleId { get; set; }
        /// <summary>
        /// 是否归集
        /// </summary>
        public bool IsCollect { get; set; }
        /// <summary>
        /// 采购单号
        /// </summary>
        public string LotAtt08 { get; set; }
    }
    /// <summary>
    /// The tree node the unbinding handler works on: PackageNo holds the parent label's No (empty
    /// for a top label), and RootId holds the Id of the tree's top label.
    /// </summary>
    [Serializable]
    public class LabelCollectData : LabelBaseData
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo { get; set; }
        /// <summary>
        /// ASN创建时间
        /// </summary>
        public DateTime? AsnCreateTime { get; set; }
        /// <summary>
        /// 来源单据ID
        /// </summary>
        public double? SourceId { get; set; }
        /// <summary>
        /// 来源单据数据
        /// </summary>
        public string SourceData { get; set; }
        /// <summary>
        /// 拓展属性包材编码 以#分割
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 拓展属性包材值  以#分割
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 来源类型Id
        /// </summary>
        public double? PackingTypeId { get; set; }
        /// <summary>
        /// 装箱数量
        /// </summary>
        public decimal PackedQty { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// 装箱规则Id
        /// </summary>
        public double? ItemPackageRuleId { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? ProductionDate { get; set; }
        /// <summary>
        /// 失效时间
        /// </summary>
        public DateTime? InvalidDate { get; set; }
        /// <summary>
        /// 归集时间
        /// </summary>
        public DateTime? CollectTime { get; set; }
        /// <summary>
        /// 产地
        /// </summary>
        public string ProductBatch { get; set; }
        /// <summary>
        /// 产品行号
        /// </summary>
        public decimal? LotAtt05 { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string LotAtt06 { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string LotAtt07 { get; set; }
        /// <summary>
        /// 采购单号
        /// </summary>
        public string LotAtt08 { get; set; }
        /// <summary>
        /// 余数
        /// </summary>
        public string LotAtt09 { get; set; }
        /// <summary>
        /// 余料数量
        /// </summary>
        public string LotAtt10 { get; set; }
        /// <summary>
        /// 谷仓订单号
        /// </summary>
        public string LotAtt11 { get; set; }
        /// <summary>
        /// 交期
        /// </summary>
        public DateTime? LotAtt12 { get; set; }
        /// <summary>
        /// 套料数
        /// </summary>
        public int SetQty { get; set; }
        /// <summary>
        /// X版数量-单块pcb拆分成几个条码的数量
        /// </summary>
        public int XPlateQty { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public double? CustomerId { get; set; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public double? SupplierId { get; set; }
        /// <summary>
        /// 采购送货数量
        /// </summary>
        public decimal? PurchaseQty { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string PurchaseUnit { get; set; }
        /// <summary>
        /// 订单编码
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 是否允许可合装
        /// </summary>
        public bool IsCombine { get; set; }
        /// <summary>
        /// 采购订单ID
        /// </summary>
        public double? PurchaseOrderId { get; set; }
        /// <summary>
        /// 委外开单单据明细Id
        /// </summary>
        public double? PurchaseOrderDetailId { get; set; }
        /// <summary>
        /// 送货单行号
        /// </summary>
        public string DeliveryLineNo { get; set; }
        /// <summary>
        /// FSerialNote
        /// </summary>
        public string FSerialNote { get; set; }
    }
    /// <summary>
    /// Base label plus item code, name, unit and specification for display.
    /// </summary>
    [Serializable]
    public class LabelItemViewData : LabelBaseData
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 计数单位
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 规格描述
        /// </summary>
        public string ItemSpecificationModel { get; set; }
    }

    /// <summary>
    /// Adds warehouse and location codes to the inherited serial-number location data.
    /// </summary>
    public class LabelSnLocationViewData : LabelSnLocationData
    {
        /// <summary>
        /// 仓库
        /// </summary>
        public string WarehouseCode { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public string LocationCode { get; set; }
    }


    /// <summary>
    /// Holds per-batch state in instance fields, so one instance serves one Execute call; the two
    /// flags switch off the return check and the label-assign update.
    /// </summary>
    [Service(ServiceLifeStyle = ServiceLifeStyle.Instance, FallbackType = typeof(UnBindingLabelHandle))]
    public class UnBindingLabelHandle
    {
        /// <summary>
        /// 是否维护序号父子关系
        /// </summary>
        public bool IsUpLabelAssign { get; set; } = true;
        /// <summary>
        /// 是否校验销退
        /// </summary>
        public bool IsCheckReturn { get; set; } = true;
        /// <summary>
        /// 需要解绑的序号
        /// </summary>
        private Dictionary<string, string> _unBindingNoDic;
        /// <summary>
        /// 条码树Dic
        /// </summary>
        public Dictionary<string, LabelCollectData> LabelTreeDic { get; set; }
        /// <summary>
        /// 需要解绑的序号Dic
        /// </summary>
        private readonly Dictionary<string, LabelCollectData> unBindingLabelDic = new Dictionary<string, LabelCollectData>();
        /// <summary>
        /// key是序号 value是 该SN的下级
        /// </summary>
        Dictionary<string, List<LabelCollectData>> packageNoDataDic;
        private readonly PackingLabelExDao packingLabelExDao = AppRuntime.Service.Resolve<PackingLabelExDao>();
        private readonly PackingLabelLogService packingLabelLogService = AppRuntime.Service.Resolve<PackingLabelLogService>();
        /// <summary>
        /// Key序号，value=rootID
        /// </summary>
        Dictionary<string, double> rootNoDic;

        /// <summary>
        /// 更新条码标签
        /// </summary>
        /// <param name="labelIds"></param>
        /// <param name="updateAction"></param>
        /// <param name="operateType"></param>
        /// <param name="changeDesc"></param>
        public virtual void UpdatePackingLabels(List<double> labelIds, Action<IEntityUpdate<PackingLabelEx>> updateAction, OperateType operateType, string changeDesc = null)
        {
            // Log rows are written only when the DAO call returns a positive value, so an update
            // that changes nothing leaves no log entry.
            var product = packingLabelExDao.UpdatePackingLabels(labelIds, updateAction);
            if (product > 0)
            {
                packingLabelLogService.InsertPackingLabelLogs(labelIds, operateType, changeDesc);
            }
        }

        #region PCB行
        /// <summary>
        /// 获取子父关系
        /// </summary>
        /// <param name="no"></param>
        /// <param name="childrenIds"></param>
        private void GetChildrenIds(string no, List<double> childrenIds)
        {
            // A label with no entry in packageNoDataDic has no children, which ends the recursion
            // on that branch.
            packageNoDataDic.TryGetValue(no, out var historyChildren);
            if (historyChildren == null) return;
            // Children already unbound in this batch no longer point at this label and are skipped.
            historyChildren = historyChildren.Where(p => p.PackageNo == no).ToList();
            var ids = historyChildren.Select(p => p.Id);
            // Depth-first collection: for A → B → C, calling this with A adds B's Id and then,
            // recursing into B, adds C's Id, giving [B, C].
            childrenIds.AddRange(ids);
            historyChildren.ForEach(p =>
            {
                GetChildrenIds(p.No, childrenIds);
            });
        }

        /// <summary>
        /// 重新计算RootId
        /// </summary>
        /// <param name="curLabel"></param>
        private void UpdateChilerenRootId(LabelCollectData curLabel)
        {
            // A label that is already its own root already heads its subtree, so its descendants
            // need no new RootId.
            if (curLabel.Id == curLabel.RootId)
                return;
            List<double> childrenIds = new List<double>();
            //递归获取所有下级Id
            GetChildrenIds(curLabel.No, childrenIds);

            #region 如果该明细有子，并且要改变RootId,则修改所有孙节点的RootId => curLabel.Id
            // Every descendant of the label being detached gets this label's Id as RootId, because
            // the label becomes the top of its own tree.
            packingLabelExDao.UpdatePackingLabelByIds(childrenIds, curLabel.Id);
            #endregion
        }

        /// <param name="highestLabelNos"></param>
        public virtual void PcbCheckWhReturn(List<string> highestLabelNos)
        {
        }
        #endregion

        #region 生成开关

        /// <summary>
        /// 加载读取数据
        /// </summary>
        private void LoadData()
        {
            // A LabelTreeDic set before Execute is used as is; otherwise the tree is loaded for
            // the requested numbers, and ToDictionary throws if two loaded labels share a No.
            if (LabelTreeDic == null)
                LabelTreeDic = packingLabelExDao.GetPackingLabelDatasTree(_unBindingNoDic.Keys.ToList()).ToDictionary(p => p.No);
            // Requested numbers not present in the tree are left out of unBindingLabelDic, so they
            // are neither validated nor unbound.
            _unBindingNoDic.Keys.ForEach(p =>
           {
               LabelTreeDic.TryGetValue(p, out var curLabel);
               if (curLabel != null)
               {
                   unBindingLabelDic.Add(p, curLabel);
               }
           });
            // Maps each parent No to its direct children; labels with an empty PackageNo are top
            // labels and are never anyone's child here.
            packageNoDataDic = LabelTreeDic.Values.Where(p => p.PackageNo.IsNotEmpty()).GroupBy(p => p.PackageNo).ToDictionary(p => p.Key, p => p.ToList());
            // A label counts as a root when its Id equals some label's RootId. For example, A(Id
            // 1, RootId 1) and B(Id 2, RootId 1) give rootIdDic {1} and rootNoDic {"A": 1}.
            var rootIdDic = LabelTreeDic.Values.Select(p => p.RootId).Distinct().ToDictionary(p => p);
            var rootDatas = LabelTreeDic.Where(p => rootIdDic.ContainsKey(p.Value.Id)).Select(p => p.Value).ToList();
            rootNoDic = rootDatas.ToDictionary(p => p.No, p => p.Id);

        }


        /// <summary>
        /// 验证条码是否可解绑
        /// </summary>
        private void VaildateUnBindingLabels()
        {
            // Any scrapped label, or any label that already has no parent, throws
            // ValidationException and stops the whole batch before any database change.
            unBindingLabelDic.Values.ForEach(p =>
            {
                if (p.IsScrapped)
                {
                    throw new ValidationException("条码[{0}]已经作废不能进行解绑".L10nFormat(p.No));
                }
                if (p.PackageNo.IsNullOrEmpty())
                {
                    throw new ValidationException("条码[{0}]不存在上级条码，无需解绑".L10nFormat(p.No));
                }

            });

            // Pile detail checks run on the root label numbers of every loaded tree, not on the
            // labels being unbound.
            AppRuntime.Service.Resolve<PileController>().ValidatePileDtlSns(rootNoDic.Keys.ToList());

            if (IsCheckReturn)
            {
                PcbCheckWhReturn(rootNoDic.Keys.ToList());
            }
        }
        /// <summary>
        /// 解绑条码
        /// </summary>
        private void UnBindingPackingLabels()
        {
            List<double> splitIds = new List<double>();
            var unbindRoot = new Dictionary<string, string>();
            var unbindPackageNo = new Dictionary<string, string>();
            // Iterates the requested numbers rather than unBindingLabelDic, so numbers missing
            // from the tree or without a parent are skipped here instead of failing.
            foreach (var no in _unBindingNoDic.Keys)
            {
                LabelTreeDic.TryGetValue(no, out var curLabel);
                if (curLabel == null)
                {
                    continue;
                }

                if (curLabel.PackageNo.IsNullOrEmpty())
                {
                    continue;
                }

                // If no loaded label has this RootId, FirstOrDefault returns a default pair, and
                // the recorded root No is null.
                var root = LabelTreeDic.FirstOrDefault(p => p.Value.Id == curLabel.RootId);
                unbindRoot.Add(no, root.Key);
                unbindPackageNo.Add(no, curLabel.PackageNo);
                // Must run before RootId is reset two lines below; otherwise Id would equal RootId
                // and the descendants would keep their old root.
                UpdateChilerenRootId(curLabel);
                // Clearing PackageNo on the shared object means that a later ancestor in the same
                // batch skips this label in GetChildrenIds, so this subtree is not re-rooted to
                // that ancestor.
                curLabel.PackageNo = null;
                curLabel.RootId = curLabel.Id;
                splitIds.Add(curLabel.Id);
            }
            // One batch update for all detached labels: PackageNo and BoxNo are cleared and RootId
            // is set to each row's own Id, logged as UnBinding.
            UpdatePackingLabels(splitIds, query =>
            {
                query.Set(p => p.PackageNo, "");
                query.Set(p => p.RootId, p => p.Id);
                query.Set(p => p.BoxNo, "");
            }, OperateType.UnBinding);

            if (unbindPackageNo.Any())
            {
                // Each former parent is passed once, with the already modified tree, so
                // mixed-packing state can be recomputed for the parents that lost children.
                AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(unbindPackageNo.Values.Distinct().ToList(), LabelTreeDic);
            }
            if (IsUpLabelAssign)
            {
                // Receives each unbound No mapped to its former root's No, plus every root No
                // found at load time.
                AppRuntime.Service.Resolve<PackingLabelAssignController>().UpdateUnBindLabelAssign(unbindRoot, rootNoDic.Keys.ToList(), LabelTreeDic);
            }

        }


        /// <summary>
        /// 移除多余的
        /// </summary>
        private void RemoveUnbindingParents()
        {
            // UnBindingPackingLabels already set each unbound label's RootId to its own Id on
            // these same objects, so the key set is the unbound labels' Ids, and every tree entry
            // whose in-memory RootId is not among them is removed.
            var rootIdDic = unBindingLabelDic.Select(p => p.Value.RootId).Distinct().ToDictionary(p => p);
            LabelTreeDic.Values.Where(p => !rootIdDic.ContainsKey(p.RootId)).ToList().ForEach(p =>
            {
                LabelTreeDic.Remove(p.No);
            });
        }

        #endregion
        /// <summary>
        /// 批量解绑执行方法
        /// </summary>
        /// <param name="unBindingNos"></param>
        public void Execute(List<string> unBindingNos)
        {
            // A null list, or one holding only empty numbers, returns without touching any state.
            if (unBindingNos == null)
            {
                return;
            }

            // Distinct keeps the ToDictionary call below from throwing on repeated numbers.
            var nos = unBindingNos.Where(p => p.IsNotEmpty()).Distinct();
            if (!nos.Any())
            {
                return;
            }

            _unBindingNoDic = nos.ToDictionary(p => p);

            // LoadData fills the dictionaries that every later step reads, and validation precedes
            // every write, so a failed check leaves the database unchanged.
            LoadData();
            VaildateUnBindingLabels();
            UnBindingPackingLabels();
            RemoveUnbindingParents();
        }



    }

}
