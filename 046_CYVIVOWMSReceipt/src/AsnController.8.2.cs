using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Packages;
using CYVIVO.WMS.Inventory;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages.WMS;
using CYVIVO.Warehouses;
using CYVIVO.Rbac;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Items;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
        public virtual EntityList<PackingLabelEx> GetPackingLabel(Asn asn, AsnDetail asnDtl, List<RemoteAsnDTLEvent> detailList)
        {
            var itemLabelCtrl = AppRuntime.Service.Resolve<ItemLabelController>(); 
            var packingRelationCtrl = AppRuntime.Service.Resolve<PackingRelationController>();
            EntityList<PackingLabelEx> itemLabels = new EntityList<PackingLabelEx>();
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWithViewProperty();
            
            var eagerLoad1 = new EagerLoadOptions();  
            eagerLoad1.LoadWith(ItemLabel.RelationProperty);
            eagerLoad1.LoadWithViewProperty();


            var snList = detailList.Select(p => p.SN).ToList();
            //存在父子关系取 Packing 表  PackageNo 对应 Label码不存在 pl中
            var packingLabels1 = detailList.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.PackageNo).Distinct().ToList();
            // Package numbers are added to the serials so the root-relation lookup also finds
            // packages named only as a parent.
            snList.AddRange(packingLabels1);
            List<ItemLabel> newLabels = new List<ItemLabel>();  //从整托盘箱板缓存表得到数据
            List<PackingRelation> pars = new List<PackingRelation>();
            if (snList.Any())
            {
                var packingRelations = packingRelationCtrl.GetRelationByRootNo(snList, eagerLoad);
                if (packingRelations.Any())
                {
                    pars.AddRange(packingRelations);
                    var l1 = packingRelations.Select(p => p.Id).Distinct().ToList();
                    var ls = itemLabelCtrl.GetItemLabelByRelationId(l1);
                    if (ls.Any())
                    {
                        newLabels.AddRange(ls);
                    }
                }
                var labels = itemLabelCtrl.GetItemLabelDatas(snList);
                if (labels.Any())
                {
                    // Labels already found through relations are left out, so one label is never
                    // handled twice.
                    var otherLabels = labels.Where(f => !newLabels.Select(a => a.Id).Contains(f.Id)).ToList();
                    newLabels.AddRange(otherLabels);
                }
            }

            var existPcbNo = new List<string>();
            if (newLabels.Any())
            {
                // Both label codes and package numbers feed the serial check, the tree read and
                // the unbinding.
                existPcbNo.AddRange(newLabels.Select(p => p.Label).Distinct().ToList());
            }
            if (pars.Any())
            {
                existPcbNo.AddRange(pars.Select(p => p.PackageNo).Distinct().ToList());
            }
            
            var sns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(existPcbNo, null);
            if (sns.Count > 0)
            {
                // Every serial found for these label numbers must already be OUTSTOCK; the check
                // stops the whole receipt and lists each offending serial once.
                if (sns.Any(p => p.SNState != SNState.OUTSTOCK))
                {
                    var code = sns.Where(p => p.SNState != SNState.OUTSTOCK).Select(p => p.Sn).Distinct().ToList();
                    throw new ValidationException("条码[{0}]序列号状态不是出库状态".L10nFormat(code));
                }
            }


            var update = AppRuntime.Service.Resolve<PackingLabelExService>();
            var tree = update.GetPackingLabelDatasTree(existPcbNo);
            // Old bindings are released before any label is rewritten, but the tree read just
            // above still carries the previous data, and it is what decides update versus insert
            // below.
            update.UnBindingPackingLabels(existPcbNo, tree, false, true);

            /************更新记录***************/
            var labelLot = new Dictionary<string, ItemLabel>();
            if (newLabels.Count > 0)
            {
                var data = UpdatePcbPackingLabel(asnDtl, tree, pars.ToList(), newLabels);
                itemLabels.AddRange(data);
                // Keys are label codes; a repeated Label throws here, so the merged label list
                // must not hold two entries for one code.
                labelLot = newLabels.ToDictionary(p => p.Label, P => P);
            }
            // Serials already matched to an item label are done; the rest still need a packing
            // label.
            var notlabel = detailList.Where(p => !labelLot.ContainsKey(p.SN)).ToList(); /*剩余需要新增的条码*/
            var notSn = notlabel.Select(f => f.SN).ToList();  //标识为sn的码


            var packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(notSn,null);
            var existNos = packingLabels.Select(f => f.No).ToList();
            // Only serials with no packing label at all are created by hand; existing ones are
            // reused as found.
            var newSn = notlabel.Where(f => !existNos.Contains(f.SN)).ToList(); //还需要手工创建条码的批号


            var itemIds = detailList.Select(TempN => TempN.ItemId).ToList();
            var itemExtCtrl = AppRuntime.Service.Resolve<ItemExtController>();
            //从物料池获取物料
            var items =
                itemExtCtrl.GetItemStockData(itemIds, null).GroupBy(c => c.ItemId).ToDictionary(TempN => TempN.Key,
                    TempN => TempN.FirstOrDefault());

            if (newSn.Count > 0)
            {
                packingLabels.AddRange(InsertPackingLabel(asn, asnDtl, pars, newSn));
            }

            // Serials are recorded for both reused and newly created packing labels.
            InsertAsnSn(asn, asnDtl, packingLabels, items);
            return itemLabels;
        }
        
        
        /// <summary>
        /// PCB打标验证与更新
        /// </summary>
        /// <param name="asnDtl">来料单明细</param>
        /// <param name="labelDatas">更新的包装条码数据</param>
        /// <param name="packingRelations">箱板关系数据</param>
        /// <param name="itemLabels">标签数据</param>
        public virtual EntityList<PackingLabelEx> UpdatePcbPackingLabel(AsnDetail asnDtl, IList<LabelCollectData> labelDatas, List<PackingRelation> packingRelations
            , List<ItemLabel> itemLabels)
        {
            var newLabels = new EntityList<PackingLabelEx>();
            var dicPar = new Dictionary<string, double>();
            var asn = asnDtl.Asn;

            // ToDictionary throws on a repeated No, so the collected label data must hold each
            // label number once.
            var labelDic = labelDatas.ToDictionary(p => p.No);
            // 先把箱子新建/更新
            foreach (var par in packingRelations.Where(f => f.ParentNo.IsNullOrEmpty()))
            {
                var newLabel = new PackingLabelEx();
                // A label number already in the tree is updated through UpdateLabelFromMes and
                // left out of the returned list; otherwise a fresh Id is generated and the label
                // is queued for insert.
                var exists = labelDic.ContainsKey(par.PackageNo);
                if (!exists)
                {
                    newLabel.GenerateId();
                }
                // 等挂打托盘时把箱子的Root与托盘保持一致
                newLabel.RootId = newLabel.Id;
                newLabel.AsnCreateTime = asnDtl.CreateDate;
                newLabel.Remarks = asnDtl.Remark;
                newLabel.CustomerId = asn.CustomerId;
                newLabel.SupplierId = asn.SupplierId;
                newLabel.GenerateDate = DateTime.Now;
                newLabel.IsScrapped = false;
                newLabel.ItemId = asnDtl.ItemId;
                newLabel.ItemExtProp = asnDtl.ItemExtProp;
                newLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                newLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                newLabel.No = par.PackageNo;
                newLabel.PackageNo = par.ParentNo;
                newLabel.PackingTypeId = par.PackageUnitId;
                newLabel.Qty = par.ItemQty;
                newLabel.SourceType = "MES包装导入".L10N();
                newLabel.SourceData = asnDtl.LineNo;
                newLabel.SourceId = asnDtl.Id;
                newLabel.AsnNo = asnDtl.Asn.No;
                newLabel.Lot = asnDtl.Lot;
                // Add throws if two root relations share a PackageNo, so root package numbers must
                // be unique within one call.
                dicPar.Add(newLabel.No, newLabel.Id);
                //处理LOT'
                if (newLabel.Lot != "LotDefault")
                {
                    SetLotData(newLabel, asnDtl);
                }
                if (exists)
                {
                    UpdateLabelFromMes(newLabel);
                }
                else
                {
                    newLabels.Add(newLabel);
                }
            }

            // 在创建/更新板子
            foreach (var par in packingRelations.Where(f => f.ParentNo.IsNotEmpty()))
            {
                var newLabel = new PackingLabelEx();
                var exists = labelDic.ContainsKey(par.PackageNo);
                if (!exists)
                {
                    newLabel.GenerateId();

                }
                var top = string.Empty;
                // 等挂打托盘时把箱子的Root与托盘保持一致
                GetTopPackNos(packingRelations, par.ParentNo, ref top);
                // RootId takes the top package's Id from dicPar; if the top is not a root recorded
                // there, the label falls back to its own Id and becomes its own root.
                newLabel.RootId = dicPar.GetValue(top, newLabel.Id);
                newLabel.AsnCreateTime = asnDtl.CreateDate;
                newLabel.Remarks = asnDtl.Remark;
                newLabel.CustomerId = asn.CustomerId;
                newLabel.SupplierId = asn.SupplierId;
                newLabel.GenerateDate = DateTime.Now;
                newLabel.IsScrapped = false;
                newLabel.ItemId = asnDtl.ItemId;
                newLabel.ItemExtProp = asnDtl.ItemExtProp;
                newLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                newLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                newLabel.No = par.PackageNo;
                newLabel.PackageNo = par.ParentNo;
                newLabel.PackingTypeId = par.PackageUnitId;
                newLabel.Qty = par.ItemQty;
                newLabel.SourceType = "MES包装导入".L10N();
                newLabel.SourceData = asnDtl.LineNo;
                newLabel.SourceId = asnDtl.Id;
                newLabel.AsnNo = asnDtl.Asn.No;
                newLabel.Lot = asnDtl.Lot;
                //处理LOT'
                if (newLabel.Lot != "LotDefault")
                {
                    SetLotData(newLabel, asnDtl);
                }
                if (exists)
                {
                    UpdateLabelFromMes(newLabel);
                }
                else
                {
                    newLabels.Add(newLabel);
                }
            }

            HandleItemLabel(asnDtl, labelDatas, packingRelations, itemLabels, newLabels, dicPar);
            //執行新增
            if (newLabels.Any(f => f.PersistenceStatus == PersistenceStatus.New))
            {
                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(newLabels
                    .Where(f => f.PersistenceStatus == PersistenceStatus.New).AsEntityList(), OperateType.Receive, null);
            }
            return newLabels;
        }
        
        /// <summary>
        /// 处理标签
        /// </summary>
        /// <param name="asnDtl">来料单明细</param>
        /// <param name="labelDatas">更新的包装条码数据</param>
        /// <param name="packingRelations">箱板关系数据</param>
        /// <param name="itemLabels">标签数据</param>
        /// <param name="newLabels">新的标签</param>
        /// <param name="dicPar">PCB的父子关系</param>
        private void HandleItemLabel(AsnDetail asnDtl, IList<LabelCollectData> labelDatas, List<PackingRelation> packingRelations
            , List<ItemLabel> itemLabels, EntityList<PackingLabelEx> newLabels, Dictionary<string, double> dicPar)
        {
            var asn = asnDtl.Asn;
            // Pallet 单位
            var pltUnitId = AppRuntime.Service.Resolve<PackageController>()
                .GetMasterItemPackageRuleDetail(asnDtl.ItemPackageRuleId).PackageUnitId;
            foreach (var itemLabel in itemLabels)
            {
                // Item labels whose parent is a pallet-unit label built in this call are skipped,
                // so only labels under boxes or boards, or with no parent, are written.
                var parentNo = itemLabel.Relation?.PackageNo;
                //跳过托盘
                if (parentNo.IsNotEmpty())
                {
                    var parent = newLabels.FirstOrDefault(a => a.No == parentNo);
                    if (parent != null && parent.PackingTypeId == pltUnitId)
                    {
                        continue;
                    }
                }
                var label = new PackingLabelEx();

                var exists = labelDatas.Any(p => p.No == itemLabel.Label);
                if (!exists)
                {
                    label = new PackingLabelEx();
                    label.GenerateId();

                }
                label.CustomerId = asn.CustomerId;
                label.SupplierId = itemLabel.SupplierId;
                label.GenerateDate = DateTime.Now;
                label.IsScrapped = false;
                label.ItemId = itemLabel.ItemId;
                label.ItemExtProp = asnDtl.ItemExtProp;   // 工作令单扩展属性
                label.ItemExtPropName = asnDtl.ItemExtPropName;   // 工作令单扩展属性 描述
                label.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                label.No = itemLabel.Label;
                label.PackageNo = parentNo;
                // Every item label takes the pallet unit from the master package rule, whatever
                // level its parent is.
                label.PackingTypeId = pltUnitId;
                label.Qty = itemLabel.Qty;
                label.SourceType = "MES包装导入".L10N();
                label.SourceData = asnDtl.LineNo;
                label.SourceId = asnDtl.Id;
                label.AsnNo = asnDtl.Asn.No;
                label.Lot = asnDtl.Lot;

                var top = string.Empty;
                GetTopPackNos(packingRelations, label.PackageNo, ref top);

                // 等挂打托盘时把箱子的Root与托盘保持一致
                label.RootId = dicPar.GetValue(top, label.Id);
                //处理LOT'
                if (label.Lot != "LotDefault")
                {
                    SetLotData(label, asnDtl);
                }
                // Existing labels are added too; the insert in UpdatePcbPackingLabel keeps only
                // those still in New persistence status.
                newLabels.Add(label);

                if (exists)
                {
                    UpdateLabelFromMes(label);
                }
            }
        }

        /// <summary>
        /// 获取顶级箱号
        /// </summary>
        private void GetTopPackNos(List<PackingRelation> packingRelations, string no, ref string topNo)
        {
            // Walks up ParentNo links until a relation with an empty parent; a number with no
            // relation is its own top. For example, board B under box X with no parent gives X.
            var relation = packingRelations.FirstOrDefault(p => p.PackageNo == no);
            if (relation == null)
            {
                topNo = no;
            }
            else
            {
                if (relation.ParentNo.IsNotEmpty())
                {
                    GetTopPackNos(packingRelations, relation.ParentNo, ref topNo);
                }
                else
                {
                    topNo = relation.PackageNo;
                }
            }
        }
    }
}
