using CYVIVO.Api;
using CYVIVO.Domain;
using System.Collections.Generic;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.WMS.Interfaces.Datas;
using System;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.BtCmdPrints;
using CYVIVO.Common.Sort;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using Newtonsoft.Json;
using CYVIVO.Packages;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common.Configs;

namespace CYVIVO.WMS.Interfaces
{
    public class IFPackingLabelController : DomainController
    {
        [ApiService("扫描条码：获取条码数据")]
        [return: ApiReturn("返回条码数据:PackingLabelData")]
        public virtual PackingLabelData GetLabelData([ApiParameter("包装条码")] string no)
        {

            PackingLabelExService serv = Service.Resolve<PackingLabelExService>();

            PackingLabelData details = new PackingLabelData();

            PackingLabelEx packingLabel = serv.GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());

            if (packingLabel != null)
            {
                if (packingLabel.IsScrapped)
                {
                    throw new ValidationException("包装条码:{0}已作废".L10nFormat(no));
                }

                details.Id = packingLabel.Id;
                details.No = packingLabel.No;
                details.ItemId = packingLabel.ItemId.Value;
                details.ItemCode = packingLabel.ItemCode;
                details.PackingTypeId = packingLabel.PackingTypeId.Value;
                details.PackingTypeName = packingLabel.PackingTypeName;
                details.Qty = packingLabel.Qty;
                details.Lot = packingLabel.Lot;
                details.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
                details.ItemExtProp = packingLabel.ItemExtProp;
                details.ItemExtPropName = packingLabel.ItemExtPropName;
                details.CollectDate = packingLabel.CollectTime;

                details.LotAtt01 = packingLabel.ProductionDate;
                details.LotAtt02 = packingLabel.InvalidDate;
                details.LotAtt04 = packingLabel.ProductBatch;
                details.LotAtt05 = packingLabel.LotAtt05;
                details.LotAtt06 = packingLabel.LotAtt06;
                details.LotAtt07 = packingLabel.LotAtt07;
                details.LotAtt08 = packingLabel.LotAtt08;
                details.LotAtt09 = packingLabel.LotAtt09;
                details.LotAtt10 = packingLabel.LotAtt10;
                details.LotAtt11 = packingLabel.LotAtt11;
                details.LotAtt12 = packingLabel.LotAtt12;
                details.ItemUnitName = packingLabel.ItemUnitName;

                details.CustomerId = packingLabel.CustomerId;
                details.SupplierId = packingLabel.SupplierId;
            }
            else
                throw new ValidationException("包装条码:{0}不存在".L10nFormat(no));

            return details;
        }

        /// <summary>
        /// Finds the on-hand location of a label from its lowest-level serials. When auto-unpack is
        /// explicitly false and the label has a parent, the lookup starts from the parent instead.
        /// Returns null when there are no lowest labels or no serial rows.
        /// </summary>
        SnByOnhandData GetConfirmPackState(PackingLabelEx label, bool? isAutoUnPack = null)
        {
            SnByOnhandData data = null;
            string no = string.Empty;
            if ((isAutoUnPack.HasValue) && (!isAutoUnPack.Value))
            {
                if (label.PackageNo.IsNotEmpty())
                {
                    no = label.PackageNo;
                }
                else
                {
                    no = label.No;
                }
            }
            else
            {
                no = label.No;
            }
            var lowestEagerDetailList = Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(no);
            if (lowestEagerDetailList.Any())
            {
                List<string> allLabels = lowestEagerDetailList.Select(p => p.No).Distinct().ToList();
                var dataList = Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(allLabels, null);
                if (dataList.Any())
                {
                    var locIds = dataList.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
                    Dictionary<double, EntityBaseData> locs = new Dictionary<double, EntityBaseData>();
                    if (locIds.Any())
                    { 
                        locs = Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
                    }
                    // A row with a storage location is preferred to stand for the pack; otherwise
                    // the first row is used.
                    var onhandData = dataList.FirstOrDefault(p => p.StorageLocationId.HasValue);
                    if (onhandData == null)
                        onhandData = dataList.FirstOrDefault();
                    data = new SnByOnhandData();
                    data.WarehouseId = onhandData.WarehouseId.GetValueOrDefault();
                    data.LocId = onhandData.StorageLocationId.GetValueOrDefault();
                    EntityBaseData entityData;
                    if (onhandData.StorageLocationId.HasValue && locs.TryGetValue(onhandData.StorageLocationId.Value, out entityData))
                    {
                        data.LocCode = entityData.Code;
                    }
                    data.Lpn = onhandData.Lpn;
                    data.OnhandState = onhandData.OnhandState;
                    data.StorerCode = onhandData.StorerCode;
                    data.ProjectNo = onhandData.ProjectNo;
                    data.TaskNo = onhandData.TaskNo;
                }
            }

            return data;
        }

        public virtual void ValidReturnInspLabels(EntityList<PackingLabelEx> labels)
        {

        }

        private void SetSnOnhandData(SnOnhandData snOnhandData, PackingLabelEx packingLabel)
        {
            PackingLabelSnService snServ = Service.Resolve<PackingLabelSnService>();

            if (packingLabel.IsSequence)
            {
                var sn = snServ.GetLabelSnLocationDataByLabelId(packingLabel.Id);

                snServ.ValidateLabelSnNotNull(sn, packingLabel.No);

                snOnhandData.StorerCode = sn.StorerCode;
                snOnhandData.ProjectNo = sn.ProjectNo;
                snOnhandData.TaskNo = sn.TaskNo;
                snOnhandData.OnhandState = (int)sn.OnhandState;
                snOnhandData.OnhandStateLabel = sn.OnhandState.ToLabel();
            }
        }


        [ApiService("扫描包装条码：获取包装绑定数据")]
        [return: ApiReturn("返回包装数据:PackingLabelData")]
        public virtual PackingLabelData GetPackingLabelData
            ([ApiParameter("包装条码")]string no,
             [ApiParameter("是否需要上级包装")]bool isReqPackageNo = false
                                                                    )
        {
            PackingLabelExService serv = Service.Resolve<PackingLabelExService>();

            PackingLabelData details = new PackingLabelData();

            PackingLabelEx packingLabel = serv.GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());

            if (packingLabel != null)
            {
                if (packingLabel.IsScrapped)
                {
                    throw new ValidationException("包装条码:{0}已作废".L10nFormat(no));
                }

                if (packingLabel.PackageNo.IsNotEmpty())
                {
                    throw new ValidationException("包装条码:{0}有上级条码".L10nFormat(no));
                }

                details.Id = packingLabel.Id;
                details.No = packingLabel.No;
                details.ItemId = packingLabel.ItemId.Value;
                var item = RF.GetById<Item>(packingLabel.ItemId);
                details.ItemCode = item.Code;
                details.PackingTypeId = packingLabel.PackingTypeId.Value;
                details.PackingTypeName = packingLabel.PackingTypeName;
                details.Qty = packingLabel.Qty;
                details.Lot = packingLabel.Lot;
                details.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
                details.ItemExtProp = packingLabel.ItemExtProp;
                details.CollectDate = packingLabel.CollectTime;

                details.LotAtt01 = packingLabel.ProductionDate;
                details.LotAtt02 = packingLabel.InvalidDate;
                details.LotAtt04 = packingLabel.ProductBatch;
                details.LotAtt05 = packingLabel.LotAtt05;
                details.LotAtt06 = packingLabel.LotAtt06;
                details.LotAtt07 = packingLabel.LotAtt07;
                details.LotAtt08 = packingLabel.LotAtt08;
                details.LotAtt09 = packingLabel.LotAtt09;
                details.LotAtt10 = packingLabel.LotAtt10;
                details.LotAtt11 = packingLabel.LotAtt11;
                details.LotAtt12 = packingLabel.LotAtt12;
                details.ItemUnitName = item.Unit?.Name;
                details.CustomerId = packingLabel.CustomerId;
                details.SupplierId = packingLabel.SupplierId;
                SetSnOnhandData(details.SnOnhandData, packingLabel);
                if (isReqPackageNo)
                {
                    PackageNoData packageNoData = new PackageNoData();
                    details.PackageNoData = GetPackageNoData(packageNoData, packingLabel);
                }
            }
            else
                throw new ValidationException("包装条码:{0}不存在".L10nFormat(no));

            return details;
        }


        [ApiService("扫描内包条码：获取内包数据")]
        [return: ApiReturn("返回内包数据:InPackageNoData")]
        public virtual InPackageNoData GetInPackingLabelData
            ([ApiParameter("内包")]string no , 
             [ApiParameter("是否有外包条码")]bool isHavePackageNo, 
             [ApiParameter("是否自动解绑")]bool isAutoUnPack
            )
        {
            InPackageNoData data = new InPackageNoData();

            PackingLabelAssignController serv = Service.Resolve<PackingLabelAssignController>();

            PackingLabelExService labelServ = Service.Resolve<PackingLabelExService>();

            EagerLoadOptions eager = new EagerLoadOptions().LoadWithViewProperty();

            PackingLabelEx packingLabel = labelServ.GetPackingLabel(no, true, eager);

            labelServ.ValidateNullPackingLabel(packingLabel, no);
             
            // The mixed check comes first, so the next condition's !IsMixPacking is always true
            // and only the item and rule test matters.
            if (packingLabel.IsMixPacking)
                throw new ValidationException("标签:[{0}]已混包".L10nFormat(no));

            if ((!packingLabel.IsMixPacking) && (!packingLabel.ItemId.HasValue || !packingLabel.ItemPackageRuleId.HasValue))
                throw new ValidationException("空标签:[{0}]不能进行操作".L10nFormat(no));


            var itemPkgRule = RF.GetById<ItemPackageRule>(packingLabel.ItemPackageRuleId);

            if ((itemPkgRule != null) && itemPkgRule.ItemPackageRuleDetailList.Count > 0)
            {
                var ruleDtls = itemPkgRule.ItemPackageRuleDetailList;

                var items = Service.Resolve<PackageController>().GetSortPackingUnitsByRuleDtls(ruleDtls);

                var highUnit = items.OrderByDescending(f => f.SortIndex).FirstOrDefault();

                // An inner package cannot use the top unit of its rule, since nothing can contain
                // it.
                if ((packingLabel.PackingTypeId.HasValue) && (packingLabel.PackingTypeId.Value == highUnit.PackingUnit.Id)) 
                    throw new ValidationException("标签:[{0}]不能是包装规则中的最高包装类型".L10nFormat(no));
            }


            // A label that already has a parent is accepted only when auto-unpack will detach it
            // on binding.
            if ((!isAutoUnPack) && (packingLabel.PackageNo.IsNotEmpty()))
                throw new ValidationException("标签:[{0}]不能有上级条码".L10nFormat(no));

            if (Service.Resolve<PileController>().GetPileDtlCountBySn(no) > 0)
                throw new ValidationException("标签:[{0}]在垛表中已绑定LPN".L10nFormat(no));

            ValidReturnInspLabels(new EntityList<PackingLabelEx>() { packingLabel });

            var onhand = GetConfirmPackState(packingLabel, isAutoUnPack);


            //数据赋值
            data.Id = packingLabel.Id;
            data.PackageNo = packingLabel.PackageNo;
            data.No = packingLabel.No;
            data.ItemId = packingLabel.ItemId.GetValueOrDefault();
            data.ItemCode = packingLabel.ItemCode;
            data.ItemName = packingLabel.ItemName;
            data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.GetValueOrDefault();
            data.PackingTypeId = packingLabel.PackingTypeId.GetValueOrDefault();
            data.PackingTypeName = packingLabel.PackingTypeName;
            data.Lot = packingLabel.Lot;
            data.Qty = packingLabel.Qty;
            data.ItemUnitName = packingLabel.ItemUnitName;
            data.ItemExtProp = packingLabel.ItemExtPropName;
            data.LotAtt01 = packingLabel.ProductionDate;
            data.LotAtt02 = packingLabel.InvalidDate;
            data.CollectDate = packingLabel.CollectTime;
            data.LotAtt04 = packingLabel.ProductBatch;
            data.LotAtt05 = packingLabel.LotAtt05;
            data.LotAtt06 = packingLabel.LotAtt06;
            data.LotAtt07 = packingLabel.LotAtt07;
            data.LotAtt08 = packingLabel.LotAtt08;
            data.LotAtt09 = packingLabel.LotAtt09;
            data.LotAtt10 = packingLabel.LotAtt10;
            data.LotAtt11 = packingLabel.LotAtt11;
            data.LotAtt12 = packingLabel.LotAtt12;
            data.SnOnhandData = onhand;
            //封装包装规则
            if ((!isHavePackageNo) && (itemPkgRule != null) && (itemPkgRule.ItemPackageRuleDetailList.Count > 0))
            {
                itemPkgRule.ItemPackageRuleDetailList.OrderBy(f => f.GetIndex()).ForEach(q =>
                {
                    data.ItemPkgRulDtls.Add(new ItemPkgRuleDtlData
                    {
                        ItemPkgRuleDetailId = q.Id,
                        PackageUnitId = q.PackageUnitId,
                        PackageUnitCode = q.PackageUnit.Code,
                        PackageUnitName = q.PackageUnitName,
                        PackageUnitType = q.PackageUnitType.ToLabel(),
                        PackageQty = q.LevelQty,
                        Qty = q.Qty,
                        Index = q.GetIndex(),
                    });
                });
            }

            //判断是否有绑定的入库单
            int count = Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(packingLabel.No, SNState.Assign);
            if (count > 0)
            {
                var lable = serv.GetHigestLabelAssign(packingLabel.No);

                if (lable != null)
                {
                    data.OrderNo = lable.OrderNo;
                    data.PackageState = lable.PackageState;
                }
            }
            else
            {
                count = Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(packingLabel.No, SNState.InStorage);

                if (count > 0)
                {
                    var labelOutbound = serv.GetHigestLabelAssign(packingLabel.No);

                    if (labelOutbound != null)
                    {
                        if (labelOutbound.PackageState == PackageState.Assigning)
                        {
                            data.OrderNo = labelOutbound.OrderNo;
                            data.PackageState = labelOutbound.PackageState;
                        }
                    }
                }
            }

            return data;
        }


        [ApiService("扫描外包条码：获取外包数据")]
        [return: ApiReturn("返回外包数据:OutPackageNoData")]
        public virtual OutPackageNoData GetOutPackingLabelData([ApiParameter("外包")]string outPackNo)
        {
            OutPackageNoData data = new OutPackageNoData();

            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            PackingLabelAssignController serv = Service.Resolve<PackingLabelAssignController>();

            PackingLabelExService labelServ = Service.Resolve<PackingLabelExService>();

            var outLabel = labelServ.GetPackingLabel(outPackNo);

            labelServ.ValidateNullPackingLabel(outLabel, outPackNo);

            if (outLabel.IsMixPacking)
                throw new ValidationException("外包标签:[{0}]已混包".L10nFormat(outPackNo));

            var itemPkgRule = RF.GetById<ItemPackageRule>(outLabel.ItemPackageRuleId);

            if ((itemPkgRule != null) && itemPkgRule.ItemPackageRuleDetailList.Count > 0)
            {
                // The lowest level is the rule detail with the smallest quantity. An outer package
                // cannot use it, because it could hold nothing.
                var singleUnit = itemPkgRule.ItemPackageRuleDetailList.FirstOrDefault(q => q.Qty == itemPkgRule.ItemPackageRuleDetailList.Min(t => t.Qty));

                if ((outLabel.PackingTypeId.HasValue) && (outLabel.PackingTypeId.Value == singleUnit.PackageUnitId))
                    throw new ValidationException("标签:[{0}]不能是包装规则中的最低级包装类型".L10nFormat(outPackNo));
            }

            exServ.ValidateLabelIsBindLpn(outLabel, outPackNo);

            ValidReturnInspLabels(new EntityList<PackingLabelEx>() { outLabel });

            var onhand = GetConfirmPackState(outLabel);

            data.InPackageNoData = new InPackageNoData();
            data.InPackageNoData.Id = outLabel.Id;
            data.InPackageNoData.PackageNo = outLabel.PackageNo;
            data.InPackageNoData.No = outLabel.No;
            data.InPackageNoData.ItemId = outLabel.ItemId.GetValueOrDefault();
            data.InPackageNoData.ItemCode = outLabel.ItemCode;
            data.InPackageNoData.ItemName = outLabel.ItemName;
            data.InPackageNoData.ItemPackageRuleId = outLabel.ItemPackageRuleId.GetValueOrDefault();
            data.InPackageNoData.PackingTypeId = outLabel.PackingTypeId.GetValueOrDefault();
            data.InPackageNoData.PackingTypeName = outLabel.PackingTypeName;
            data.InPackageNoData.Lot = outLabel.Lot;
            data.InPackageNoData.Qty = outLabel.Qty;
            data.InPackageNoData.ItemUnitName = outLabel.ItemUnitName;
            data.InPackageNoData.ItemExtProp = outLabel.ItemExtPropName;
            data.InPackageNoData.LotAtt01 = outLabel.ProductionDate;
            data.InPackageNoData.LotAtt02 = outLabel.InvalidDate;
            data.InPackageNoData.CollectDate = outLabel.CollectTime;
            data.InPackageNoData.LotAtt04 = outLabel.ProductBatch;
            data.InPackageNoData.LotAtt05 = outLabel.LotAtt05;
            data.InPackageNoData.LotAtt06 = outLabel.LotAtt06;
            data.InPackageNoData.LotAtt07 = outLabel.LotAtt07;
            data.InPackageNoData.LotAtt08 = outLabel.LotAtt08;
            data.InPackageNoData.LotAtt09 = outLabel.LotAtt09;
            data.InPackageNoData.LotAtt10 = outLabel.LotAtt10;
            data.InPackageNoData.LotAtt11 = outLabel.LotAtt11;
            data.InPackageNoData.LotAtt12 = outLabel.LotAtt12;
            data.InPackageNoData.SnOnhandData = onhand;
            if ((itemPkgRule != null) && (itemPkgRule.ItemPackageRuleDetailList.Count > 0))
            {
                //封装包装规则
                itemPkgRule.ItemPackageRuleDetailList.OrderBy(f => f.GetIndex()).ForEach(q =>
                {
                    data.InPackageNoData.ItemPkgRulDtls.Add(new ItemPkgRuleDtlData
                    {
                        ItemPkgRuleDetailId = q.Id,
                        PackageUnitId = q.PackageUnitId,
                        PackageUnitCode = q.PackageUnit.Code,
                        PackageUnitName = q.PackageUnitName,
                        PackageUnitType = q.PackageUnitType.ToLabel(),
                        PackageQty = q.LevelQty,
                        Qty = q.Qty,
                        Index = q.GetIndex(),
                    });
                });
            }

            //计算该标签实际下级绑定数量
            data.LowLevelCount = labelServ.CheckHasSonCount(outPackNo);


            //存在入库单
            int count = Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(outLabel.No, SNState.Assign);

            if (count > 0)
            {
                var inbound = serv.GetHigestLabelAssign(outLabel.No);

                if (inbound != null)
                {
                    data.InPackageNoData.OrderNo = inbound.OrderNo;
                    data.InPackageNoData.PackageState = inbound.PackageState;
                }
            }
            else
            {
                //存在出库单
                count = Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(outLabel.No, SNState.InStorage);

                if (count > 0)
                {
                    var labelOutbound = serv.GetHigestLabelAssign(outLabel.No);

                    if (labelOutbound != null)
                    {
                        if (labelOutbound.PackageState == PackageState.Assigning)
                        {
                            data.InPackageNoData.OrderNo = labelOutbound.OrderNo;
                            data.InPackageNoData.PackageState = labelOutbound.PackageState;
                        }
                    }
                }
            }
            return data;
        }


        [ApiService("扫描上级包装：获取上级包装数据")]
        [return: ApiReturn("返回包装数据:PackageNoData")]
        public virtual PackageNoData GetPackageNoData([ApiParameter("上级包装")]string packageNo, [ApiParameter("条码")]string no)
        {
            PackingLabelExService serv = Service.Resolve<PackingLabelExService>();
            PackingLabelSnService snServ = Service.Resolve<PackingLabelSnService>();
            PackageNoData packageNoData = new PackageNoData();
            packageNoData.PackageNo = packageNo;
            // A package cannot be bound to itself.
            if (packageNo == no)
                throw new ValidationException("上级条码不能跟条码一样".L10N());

            List<string> noList = new List<string>() { packageNo, no };
            EntityList<PackingLabelEx> packingLabels = serv.GetPackingLabels(noList, new EagerLoadOptions().LoadWithViewProperty());

            if (packingLabels.Count == 0)
                throw new ValidationException("条码不存在或已作废".L10N());
            // The parent label is preferred. When only the child exists, the data is built from
            // the child label instead.
            PackingLabelEx packingLabel = packingLabels.FirstOrDefault(a => a.No == packageNo);

            if (packingLabel == null)
            {
                packingLabel = packingLabels.FirstOrDefault(a => a.No == no);

            }
            if (packingLabel.IsScrapped)
            {
                throw new ValidationException("条码:[{0}]已作废".L10nFormat(packingLabel.No));
            }
            packageNoData.ItemId = packingLabel.ItemId;
            packageNoData.ItemCode = packingLabel.ItemCode;
            packageNoData.ItemName = packingLabel.ItemName;
            packageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId;

            ItemPackageRuleDetail itemPackageRuleDetail = null;
            if (packingLabel.ItemPackageRuleId != null)
            {
                ItemPackageRule itemPackageRule = RF.GetById<ItemPackageRule>(packingLabel.ItemPackageRuleId);
                if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                    itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.PackageUnitId == packingLabel.PackingTypeId);
                // The label's unit must appear in its rule. The message names packageNo even when
                // the data came from the child.
                if (itemPackageRuleDetail == null)
                    throw new ValidationException("扫描条码{0}包装层级不对".L10nFormat(packageNo));

                packageNoData.PackingTypeId = packingLabel.PackingTypeId.Value;
                packageNoData.PackingTypeName = packingLabel.PackingTypeName;
            }
            packageNoData.Lot = packingLabel.Lot;
            packageNoData.ItemExtProp = packingLabel.ItemExtProp;

            packageNoData.CollectDate = packingLabel.CollectTime;
            packageNoData.LotAtt01 = packingLabel.ProductionDate;
            packageNoData.LotAtt02 = packingLabel.InvalidDate;
            packageNoData.LotAtt04 = packingLabel.ProductBatch;
            packageNoData.LotAtt05 = packingLabel.LotAtt05;
            packageNoData.LotAtt06 = packingLabel.LotAtt06;
            packageNoData.LotAtt07 = packingLabel.LotAtt07;
            packageNoData.LotAtt08 = packingLabel.LotAtt08;
            packageNoData.LotAtt09 = packingLabel.LotAtt09;
            packageNoData.LotAtt10 = packingLabel.LotAtt10;
            packageNoData.LotAtt11 = packingLabel.LotAtt11;
            packageNoData.LotAtt12 = packingLabel.LotAtt12;
            packageNoData.CustomerId = packingLabel.CustomerId;
            packageNoData.SupplierId = packingLabel.SupplierId;

            var packageLabelBaseData = serv.GetLabelBaseDatasByParentNo(packageNo);
            // Free capacity is the unit's rule quantity minus what the children already hold.
            // Example: rule 100 with children summing 60 gives HasQty 60 and CanQty 40. With no
            // children, the label's own quantity is used, or the rule quantity if the label is
            // empty.
            if (packageLabelBaseData.Count > 0)
            {
                packageNoData.HasQty = packageLabelBaseData.Sum(p => p.Qty);
                if (itemPackageRuleDetail != null) packageNoData.CanQty = itemPackageRuleDetail.Qty - packageNoData.HasQty;
            }
            else
            {
                packageNoData.HasQty = 0;
                if (packingLabel.Qty == 0 && itemPackageRuleDetail != null)
                    packageNoData.CanQty = itemPackageRuleDetail.Qty;
                else
                    packageNoData.CanQty = packingLabel.Qty;
            }

            packageNoData.ItemUnitName = packingLabel.ItemUnitName;
            if (packingLabel.ItemPackageRuleId != null)
            {
                ItemPackageRuleDetail packageUnit = Service.Resolve<PackageController>().GetNextItemPackageRuleDetailData
                    (packingLabel.ItemPackageRuleId.Value, packingLabel.PackingTypeId.Value);
                packageNoData.NextPackingTypeId = packageUnit?.PackageUnitId;
                packageNoData.NextPackingTypeName = packageUnit?.PackageUnit?.Name;
            }

            if (packingLabel.IsSequence)
            {
                var sn = snServ.GetLabelSnLocationDataByLabelId(packingLabel.Id);

                snServ.ValidateLabelSnNotNull(sn, packingLabel.No);
                packageNoData.SnOnhandData.StorerCode = sn.StorerCode;
                packageNoData.SnOnhandData.ProjectNo = sn.ProjectNo;
                packageNoData.SnOnhandData.TaskNo = sn.TaskNo;
                packageNoData.SnOnhandData.OnhandState = (int)sn.OnhandState;
                packageNoData.SnOnhandData.OnhandStateLabel = sn.OnhandState.ToLabel();
            }

            return packageNoData;
        }
        /// <summary>
        /// Builds data for a new parent of this label at the next level up. A detail with Id 0
        /// means the label is already at the top level.
        /// </summary>
        private PackageNoData GetPackageNoData(PackageNoData packageNoData, PackingLabelEx packingLabel)
        {
            PackingLabelSnService snServ = Service.Resolve<PackingLabelSnService>();

            if (packingLabel.ItemId.HasValue)
            {
                packageNoData.ItemId = packingLabel.ItemId.Value;
                var item = RF.GetById<Item>(packingLabel.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                packageNoData.ItemCode = item.Code;
                packageNoData.ItemName = item.Name;
                packageNoData.ItemUnitName = item.UnitName;
            }

            if (packingLabel.ItemPackageRuleId.HasValue)
            {
                packageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
                var itemPackageRuleDetail = Service.Resolve<PackageController>().GetItemPackageRuleDetailData
                    (packingLabel.ItemPackageRuleId.Value, packingLabel.PackingTypeId.Value);
                if (itemPackageRuleDetail == null)
                    throw new ValidationException("物料包装层级不正确!".L10N());
                if (itemPackageRuleDetail.Id == 0)
                    throw new ValidationException("条码:{0}包装层级已经是最上级!".L10nFormat(packingLabel.No));
                packageNoData.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
                packageNoData.PackingTypeName = itemPackageRuleDetail.PackageUnit.Name;
                packageNoData.CanQty = itemPackageRuleDetail.Qty;
            }
            packageNoData.Lot = packingLabel.Lot;
            packageNoData.ItemExtProp = packingLabel.ItemExtProp;

            packageNoData.CollectDate = packingLabel.CollectTime;
            packageNoData.LotAtt01 = packingLabel.ProductionDate;
            packageNoData.LotAtt02 = packingLabel.InvalidDate;
            packageNoData.LotAtt04 = packingLabel.ProductBatch;
            packageNoData.LotAtt05 = packingLabel.LotAtt05;
            packageNoData.LotAtt06 = packingLabel.LotAtt06;
            packageNoData.LotAtt07 = packingLabel.LotAtt07;
            packageNoData.LotAtt08 = packingLabel.LotAtt08;
            packageNoData.LotAtt09 = packingLabel.LotAtt09;
            packageNoData.LotAtt10 = packingLabel.LotAtt10;
            packageNoData.LotAtt11 = packingLabel.LotAtt11;
            packageNoData.LotAtt12 = packingLabel.LotAtt12;
            packageNoData.HasQty = 0;
            packageNoData.CustomerId = packingLabel.CustomerId;
            packageNoData.SupplierId = packingLabel.SupplierId;

            if (packingLabel.IsSequence)
            {
                var sn = snServ.GetLabelSnLocationDataByLabelId(packingLabel.Id);

                snServ.ValidateLabelSnNotNull(sn, packingLabel.No);
                packageNoData.SnOnhandData.StorerCode = sn.StorerCode;
                packageNoData.SnOnhandData.ProjectNo = sn.ProjectNo;
                packageNoData.SnOnhandData.TaskNo = sn.TaskNo;
                packageNoData.SnOnhandData.OnhandState = (int)sn.OnhandState;
                packageNoData.SnOnhandData.OnhandStateLabel = sn.OnhandState.ToLabel();
            }

            return packageNoData;
        }


        [ApiService("确认提交数据")]
        [return: ApiReturn("返回包装数据:PackageNoData")]
        public virtual PackageNoData SubmitPackingLabels([ApiParameter("确认提交数据")]SubmitPackingLabelData data)
        {
            PackageNoData packageNoData = new PackageNoData();

            packageNoData = SubmitPackingLabelData(data);

            return packageNoData;
        }
        private PackageNoData SubmitPackingLabelData(SubmitPackingLabelData data)
        {
            PackingLabelExService serv = Service.Resolve<PackingLabelExService>();

            PackageNoData packageNoData = new PackageNoData();


            // "*" skips the existence check, so the binding service receives it as is.
            if (data.PackageNo.IsNotEmpty() && data.PackageNo != "*")
            {
                if (serv.CheckLabelExists(data.PackageNo) == 0)
                    throw new ValidationException("条码[{0}]不存在或不可用".L10nFormat(data.PackageNo));
            }

            LabelCollectData labelCollectData = serv.BindingPackingLabels(data.NoList, data.PackageNo, data.IsAutoUnPack);

            if (labelCollectData != null)
            {
                packageNoData.PackageNo = labelCollectData.No;
                packageNoData.ItemId = labelCollectData.ItemId;
                packageNoData.HasQty = labelCollectData.Qty;
                if (labelCollectData.ItemId.HasValue)
                {
                    var item = RF.GetById<Item>(labelCollectData.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                    packageNoData.ItemCode = item.Code;
                    packageNoData.ItemName = item.Name;
                    packageNoData.ItemUnitName = item.UnitName;
                }
                packageNoData.ItemPackageRuleId = labelCollectData.ItemPackageRuleId;
                if (labelCollectData.ItemPackageRuleId.HasValue)
                {
                    packageNoData.PackingTypeId = labelCollectData.PackingTypeId.Value;
                    packageNoData.Lot = labelCollectData.Lot;
                    ItemPackageRuleDetail itemPackageRuleDetail = Service.Resolve<PackageController>().GetItemPackageRuleDetail
                        (labelCollectData.ItemPackageRuleId.Value, labelCollectData.PackingTypeId.Value);

                    if (itemPackageRuleDetail == null)
                        throw new ValidationException("物料包装规则明细不正确".L10N());
                    // Remaining capacity equals the parent unit's rule quantity minus the total
                    // now bound.
                    packageNoData.CanQty = itemPackageRuleDetail.Qty - packageNoData.HasQty;
                    packageNoData.PackingTypeName = itemPackageRuleDetail.PackageUnit.Name; 
                }
            }

            return packageNoData;
        }



        [ApiService("扫描包装条码：获取包装解绑数据")]
        [return: ApiReturn("返回包装数据:PackingLabelData")]
        public virtual PackingLabelData GetUnBindingData
            ([ApiParameter("包装条码")]string no, 
             [ApiParameter("是否需要上级包装")]bool isReqPackageNo = false
            )
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            PackingLabelData details = new PackingLabelData();

            // Only labels that have a parent are returned, so a top-level label reports "not found
            // or no parent".
            PackingLabelEx packingLabel = Service.Resolve<PackingLabelExService>().GetPackingLabelHasParent(no, true, new EagerLoadOptions().LoadWithViewProperty());

            if (packingLabel != null)
            {
                if (packingLabel.IsScrapped)
                    throw new ValidationException("包装条码已作废".L10N());

                exServ.ValidateLabelIsBindLpn(packingLabel, no);

                details.Id = packingLabel.Id;
                details.No = packingLabel.No;
                details.PackageNo = packingLabel.PackageNo;
                details.ItemId = packingLabel.ItemId.Value;
                var item = RF.GetById<Item>(packingLabel.ItemId);
                details.ItemCode = item.Code;
                details.PackingTypeId = packingLabel.PackingTypeId.Value;
                details.PackingTypeName = packingLabel.PackingTypeName;
                details.Qty = packingLabel.Qty;
                details.Lot = packingLabel.Lot;
                details.ItemUnitName = item.Unit.Name;

                SetSnOnhandData(details.SnOnhandData, packingLabel);
                if (isReqPackageNo)
                {
                    PackageNoData packageNoData = new PackageNoData();

                    PackingLabelEx pack = Service.Resolve<PackingLabelExService>().GetPackingLabel(packingLabel.PackageNo, false);

                    if (pack == null)
                        throw new ValidationException("上级包装{0}不存在".L10nFormat(packingLabel.PackageNo));

                    details.PackageNoData = GetPackageNoLabelData(packageNoData, pack);
                }
            }
            else
                throw new ValidationException("包装条码:{0}不存在或不存在上级条码".L10nFormat(no));

            return details;
        }
        private PackageNoData GetPackageNoLabelData(PackageNoData packageNoData, PackingLabelEx packingLabel)
        {
            packageNoData.PackageNo = packingLabel.No;
            packageNoData.ItemId = packingLabel.ItemId;
            packageNoData.ItemCode = packingLabel.ItemCode;
            packageNoData.ItemName = packingLabel.ItemName;
            packageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId;
            packageNoData.ItemUnitName = packingLabel.ItemUnitName;
            if (packingLabel.PackingTypeId.HasValue)
            {
                packageNoData.PackingTypeId = packingLabel.PackingTypeId.Value;
                packageNoData.PackingTypeName = packingLabel.PackingTypeName;
            }
            packageNoData.Lot = packingLabel.Lot;
            packageNoData.Qty = packingLabel.Qty;
            // PackageQty holds the number of direct children, not a quantity.
            int count = Service.Resolve<PackingLabelExService>().CheckHasSonCount(packingLabel.No);
            packageNoData.PackageQty = count;
            return packageNoData;
        }


        [ApiService("确认提交解绑数据")]
        [return: ApiReturn("返回包装数据:PackageNoData")]
        public virtual PackageNoData SubmitUnBindingData([ApiParameter("确认提交数据")]SubmitPackingLabelData data)
        {
            PackageNoData packageNoData = new PackageNoData();

            packageNoData = SubmitUnBinding(data);

            return packageNoData;
        }
        private PackageNoData SubmitUnBinding(SubmitPackingLabelData data)
        {
            PackingLabelExService serv = Service.Resolve<PackingLabelExService>();
            PackageNoData packageNoData = new PackageNoData();
            PackingLabelEx packingLabel = serv.GetPackingLabel(data.InPackageNo, false, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel != null)
            {
                packageNoData.PackageNo = packingLabel.PackageNo;
                packageNoData.ItemId = packingLabel.ItemId;
                packageNoData.ItemCode = packingLabel.ItemCode;
                packageNoData.ItemName = packingLabel.ItemName;
                packageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId;
                packageNoData.ItemUnitName = packingLabel.ItemUnitName;
                if (packingLabel.ItemPackageRuleId.HasValue)
                {
                    packageNoData.PackingTypeId = packingLabel.PackingTypeId.Value;
                    packageNoData.PackingTypeName = packingLabel.PackingTypeName;
                }

                packageNoData.Lot = packingLabel.Lot;
                packageNoData.Qty = packingLabel.Qty;
            }

            // Unbinding runs even when the label was not found, in which case the returned data is
            // empty.
            serv.UnBindingPackingLabels(new List<string>() { data.InPackageNo }, null, true, true);
            return packageNoData;
        }

        [ApiService("批量解绑下级数据")]
        public virtual List<LabelEagerData> UnBindingLowerData([ApiParameter("外包条码")]string outNo)
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            var list = exServ.UnBindingLowerPackingLableData(outNo);

            return list;
        }


        [ApiService("扫描包装：包装查询")]
        [return: ApiReturn("返回包装数据:PackingLabelQueryData")]
        public virtual PackingLabelQueryData GetPackingLabelQueryData([ApiParameter("包装条码")]string no)
        {
            PackingLabelExService serv = Service.Resolve<PackingLabelExService>();

            PackingLabelQueryData data = new PackingLabelQueryData();

            PackingLabelEx packingLabel = serv.GetPackingLabel(no, false, new EagerLoadOptions().LoadWithViewProperty());

            if (packingLabel != null)
            {
                data.Id = packingLabel.Id;
                data.No = packingLabel.No;
                data.ItemId = packingLabel.ItemId;
                data.ItemCode = packingLabel.ItemCode;
                data.ItemName = packingLabel.ItemName;
                data.Lot = packingLabel.Lot;
                data.ItemPackageRuleId = packingLabel.ItemPackageRuleId;
                data.PackingTypeId = packingLabel.PackingTypeId;
                data.PackingTypeName = packingLabel.PackingTypeName;
                data.ItemUnitName = packingLabel.ItemUnitName;
                data.Qty = packingLabel.Qty;
                List<LabelEagerData> details = Service.Resolve<PackingLabelExService>().GetLabelEagerDataByParentNos(packingLabel.No);
                data.PackageQty = details.Count;
                data.PackageNo = packingLabel.PackageNo;
                List<LowerPackingLabelData> lowerLabelList = new List<LowerPackingLabelData>();
                if (details.Count > 0)
                {
                    details.ForEach(p =>
                    {
                        LowerPackingLabelData casedata = new LowerPackingLabelData();
                        casedata.Id = p.Id;
                        casedata.No = p.No;
                        casedata.ItemCode = p.ItemCode;
                        casedata.Lot = p.Lot;
                        casedata.Qty = p.Qty;
                        casedata.PackingTypeName = p.PackingTypeName;
                        casedata.ItemUnitName = data.ItemUnitName;
                        casedata.ItemName = p.ItemName;
                        lowerLabelList.Add(casedata);
                    });
                    data.lowerLabelData = lowerLabelList;
                }
            }
            else
                throw new ValidationException("包装条码:{0}不存在或已作废".L10nFormat(no));

            return data;
        }
        /// <summary>
        /// A label can be merged only when it is active, not mixed, has an item and rule, has no
        /// children, is not inspecting, and is not bound to an LPN. The extension hooks run after
        /// these checks.
        /// </summary>
        [ApiService("扫描标签：获取标签合并数据")]
        [return: ApiReturn("返回标签合并数据:LabelMergeData")]
        public virtual LabelMergeData GetLabelMergeData([ApiParameter("标签条码")]string no, [ApiParameter("是否需要包装层级数据")]bool isReqPackageLevel = false)
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            LabelMergeData data = new LabelMergeData();

            PackingLabelExService labelServ = Service.Resolve<PackingLabelExService>();

            PackingLabelEx packingLabel = labelServ.GetPackingLabel(no, false, new EagerLoadOptions().LoadWithViewProperty());

            labelServ.ValidateNullPackingLabel(packingLabel, no);

            if (packingLabel.IsMixPacking)
                throw new ValidationException("标签:[{0}]已混包".L10nFormat(no));

            if ((!packingLabel.IsMixPacking) && (!packingLabel.ItemId.HasValue || !packingLabel.ItemPackageRuleId.HasValue))
                throw new ValidationException("空标签:[{0}]不能进行标签合并操作".L10nFormat(no));

            var hasChildren = Service.Resolve<PackingLabelExService>().CheckHasSonCount(no);
            if(hasChildren > 0)
            {
                throw new ValidationException("标签条码:[{0}]存在下级条码不能进行标签合并操作".L10nFormat(no));
            }
            var listOnhand = Service.Resolve<PackingLabelExController>().GetPackingOnhandView(new List<string>() { no });
            if(listOnhand.Any(f=>f.OnhandState == OnhandState.Inspecting))
                throw new ValidationException("未质检标签不允许合并".L10N());


            exServ.ValidateLabelIsBindLpn(packingLabel, no);

            ValidRedCard(packingLabel);

            ValidMergeLabel(packingLabel);
            //数据赋值
            data.Id = packingLabel.Id;
            data.No = packingLabel.No;
            data.ItemId = packingLabel.ItemId.Value;
            var item = RF.GetById<Item>(packingLabel.ItemId);
            data.ItemCode = item.Code;
            data.ItemName = item.Name;
            data.ItemUnitName = item.Unit.Name;
            data.Lot = packingLabel.Lot;
            data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
            data.PackingTypeId = packingLabel.PackingTypeId.Value;
            data.PackingTypeName = packingLabel.PackingTypeName;
            data.Qty = packingLabel.Qty;
            data.PackageNo = packingLabel.PackageNo;
            data.IsSequence = packingLabel.IsSequence;
            data.ItemExtProp = packingLabel.ItemExtProp;

            var onhands = GetConfirmPackState(packingLabel);
            if (onhands != null)
            {
                data.SnOnhandData.WarehouseId = onhands.WarehouseId;
                data.SnOnhandData.LocId = onhands.LocId;
                data.SnOnhandData.LocCode = onhands.LocCode;
                data.SnOnhandData.Lpn = onhands.Lpn;
                data.SnOnhandData.OnhandState = (int)onhands.OnhandState;
                data.SnOnhandData.OnhandStateLabel = onhands.OnhandState.ToLabel();
                data.SnOnhandData.StorerCode = onhands.StorerCode;
                data.SnOnhandData.ProjectNo = onhands.ProjectNo;
                data.SnOnhandData.TaskNo = onhands.TaskNo;
            }

            //处理包装层级
            if (isReqPackageLevel)
            {
                PackageLevelData packageLevelData = new PackageLevelData();
                data.PackageLevelData = GetPackageLevelData(packageLevelData, packingLabel);
            }

            //获取工单
            var label = Service.Resolve<PackingLabelAssignController>().GetPackingAssign(no);
            if (label != null)
            {
                data.OrderNo = label.OrderNo;
                data.PackageState = label.PackageState;
            }

            return data;
        }

        public virtual void ValidRedCard(PackingLabelEx packingLabel)
        {
        }
        public virtual void ValidMergeLabel(PackingLabelEx packingLabel)
        {
        }

        /// <summary>
        /// Fills package-level data for the label's own unit in its rule. A missing rule leaves a
        /// blank detail, so its quantities read as defaults instead of throwing.
        /// </summary>
        private PackageLevelData GetPackageLevelData(PackageLevelData packageLevelData, PackingLabelEx packingLabel)
        {
            packageLevelData.ItemId = packingLabel.ItemId.Value;
            var item = RF.GetById<Item>(packingLabel.ItemId);
            packageLevelData.ItemCode = item.Code;
            packageLevelData.ItemName = item.Name;
            packageLevelData.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
            ItemPackageRule itemPackageRule = RF.GetById<ItemPackageRule>(packingLabel.ItemPackageRuleId);
            ItemPackageRuleDetail itemPackageRuleDetail = new ItemPackageRuleDetail();
            if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.PackageUnitId == packingLabel.PackingTypeId.Value);
            if (itemPackageRuleDetail == null)
                throw new ValidationException("物料{0}包装层级不正确!".L10nFormat(item.Code));
            packageLevelData.PackingTypeId = packingLabel.PackingTypeId.Value;
            packageLevelData.PackingTypeName = packingLabel.PackingType.Name;
            packageLevelData.Lot = packingLabel.Lot;
            packageLevelData.CanQty = itemPackageRuleDetail.Qty;
            packageLevelData.PackQty = itemPackageRuleDetail.LevelQty;
            packageLevelData.ItemUnitName = item.Unit.Name;
            packageLevelData.PackageNo = packingLabel.PackageNo;
            packageLevelData.IsSequence = packingLabel.IsSequence;
            SetSnOnhandData(packageLevelData.SnOnhandData, packingLabel);
            return packageLevelData;
        }


        [ApiService("确认提交标签合并数据")]
        [return: ApiReturn("返回新标签:newNo")]
        public virtual string SubmiLabelMergeData([ApiParameter("确认提交数据")]SubmitPackingLabelData data)
        {
            string no = string.Empty;

            no = SubmiLabelMerge(data);

            return no;
        }
        /// <summary>
        /// Merging is delegated in full. The returned value is the number of the label that
        /// receives the merged content.
        /// </summary>
        private string SubmiLabelMerge(SubmitPackingLabelData data)
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            string newNo = string.Empty;

            newNo =  exServ.PackingLabelMergeData(data.NewLabelNo, data.IsSequence, data.SnState, data.ItemPackageRuleId, data.PackingTypeId, data.NoList);

            return newNo;
        }

        public virtual void ValidSplitLabel(PackingLabelEx packingLabel)
        {

        }
        [ApiService("扫描包装：标签拆分数据")]
        [return: ApiReturn("返回标签拆分数据:LabelSplitData")]
        public virtual LabelSplitData GetLabelSplitData([ApiParameter("包装条码")]string no, [ApiParameter("找拆分记录")]bool findRecord)
        {
            if (findRecord)
            {
                return GetSplitRecord(no);
            }
            else
            {
                return GetSplitData(no);
            }
        }
        /// <summary>
        /// A label can be split only when it is active, has quantity above zero, is not mixed, has
        /// an item and lot, has no children, is not inspecting, and neither it nor its top package
        /// is bound to an LPN.
        /// </summary>
        public virtual LabelSplitData GetSplitData(string no)
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            PackingLabelSnService snServ = Service.Resolve<PackingLabelSnService>();

            LabelSplitData labelSplitData = new LabelSplitData();

            PackingLabelEx packingLabel = Service.Resolve<PackingLabelExService>().GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());

            ItemLabel itemLabel = Service.Resolve<ItemLabelController>().GetItemLabel(no);

            if (packingLabel != null)
            {
                if (packingLabel.IsScrapped)
                    throw new ValidationException("标签条码:[{0}]已作废".L10nFormat(no));

                if (packingLabel.Qty <= 0)
                    throw new ValidationException("标签条码:[{0}]数量必须大于零".L10nFormat(no));

                if (packingLabel.IsMixPacking)
                    throw new ValidationException("标签条码:[{0}]为混包标签".L10nFormat(no));

                if (!packingLabel.ItemId.HasValue)
                    throw new ValidationException("标签条码:[{0}]为空标签".L10nFormat(no));

                // Only an exactly empty lot is rejected; a null lot passes.
                if (packingLabel.Lot == string.Empty)
                    throw new ValidationException("标签条码:[{0}]物料批次号不能为空".L10nFormat(no));

                int count = Service.Resolve<PackingLabelExService>().CheckHasSonCount(packingLabel.No);

                if (count > 0)
                    throw new ValidationException("标签条码:{0}存在下级包装数据".L10nFormat(packingLabel.No));

                List<string> noList = new List<string>();
                // The on-hand view is read for the parent when there is one, so inspection and
                // pile checks cover the whole parent package.
                if (packingLabel.PackageNo.IsNotEmpty())
                    noList.Add(packingLabel.PackageNo);
                else
                    noList.Add(no);


                var oninandView = exServ.GetPackingOnhandView(noList);
                if (oninandView.Any())
                {
                    if (oninandView.Any(f=>f.OnhandState == OnhandState.Inspecting))
                        throw new ValidationException("未质检标签不允许拆分".L10N());

                    var allNos = oninandView.Select(p => p.PackageNo).Distinct().ToList();

                    var pileDtlSns = Service.Resolve<PileController>().GetPileDtlSnsBySn(allNos);

                    if (pileDtlSns.Any())
                        throw new ValidationException("标签的最上级包装[{0}]在垛表中已绑定LPN".L10nFormat(string.Join(",", pileDtlSns)));
                }
                else
                {
                    exServ.ValidateLabelIsBindLpn(packingLabel, no);
                }

                ValidRedCard(packingLabel);
                ValidMergeLabel(packingLabel);

                SetLabelData(labelSplitData, packingLabel);
                if (packingLabel.IsSequence)
                {
                    var sn = snServ.GetLabelSnLocationDataByLabelId(packingLabel.Id);
                    snServ.ValidateLabelSnNotNull(sn, packingLabel.No);
                    // Serialised labels must be in storage, out of storage, or assigned.
                    if (sn.SNState != SNState.InStorage && sn.SNState != SNState.OutStorage && sn.SNState != SNState.Assign)
                        throw new ValidationException("标签条码:[{0}]状态必须是入库或者出库或者分配".L10nFormat(packingLabel.No));

                    var loc = RF.GetById<StorageLocation>(sn.StorageLocationId);
                    // In-storage serials sitting on a location whose code contains "PICKTO" cannot
                    // be split. Outbound and assigned serials are exempt.
                    if(sn.SNState != SNState.OutStorage && 
                        sn.SNState != SNState.Assign && loc != null && loc.Code.Contains("PICKTO"))
                    {
                        throw new ValidationException("标签条码:[{0}]处于在途库位PICKTO上，不允许拆分".L10nFormat(packingLabel.No));
                    }
                    labelSplitData.SnOnhandData.StorerCode = sn.StorerCode;
                    labelSplitData.SnOnhandData.ProjectNo = sn.ProjectNo;
                    labelSplitData.SnOnhandData.TaskNo = sn.TaskNo;
                    labelSplitData.SnOnhandData.OnhandState = (int)sn.OnhandState;
                    labelSplitData.SnOnhandData.OnhandStateLabel = sn.OnhandState.ToLabel();
                    if (sn.StorageLocationId > 0)
                    {
                        labelSplitData.SnOnhandData.LocCode = RF.GetById<StorageLocation>(sn.StorageLocationId)?.Code;
                    }
                }
                // When the item label is not fully used and its remaining quantity is below the
                // label quantity, both the shown quantity and the splittable quantity are capped
                // to the remainder.
                if (itemLabel != null)
                {
                    if (itemLabel.LabelStatus != LabelStatus.被完整使用)
                    {
                        if (itemLabel != null && itemLabel.RemainQty < packingLabel.Qty)
                        {
                            labelSplitData.Qty = itemLabel.RemainQty;
                            labelSplitData.CanQty = itemLabel.RemainQty;
                        }
                    }
                }
            }
            else
            {
                throw new ValidationException("标签条码:{0}不存在".L10nFormat(no));
            }
            return labelSplitData;
        }
        private void SetLabelData(LabelSplitData data, PackingLabelEx packingLabel)
        {
            data.Id = packingLabel.Id;
            data.No = packingLabel.No;
            data.ItemId = packingLabel.ItemId.Value;
            data.ItemCode = packingLabel.ItemCode;
            data.ItemSpec = packingLabel.ItemSpecificationModel;
            data.ItemName = packingLabel.ItemName;
            data.Lot = packingLabel.Lot;
            data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
            data.PackingTypeId = packingLabel.PackingTypeId.Value;
            data.PackingTypeName = packingLabel.PackingTypeName;
            data.ItemUnitName = packingLabel.ItemUnitName;
            data.Qty = packingLabel.Qty;
            data.CanQty = packingLabel.Qty;
            data.IsSequence = packingLabel.IsSequence;
        }
        /// <summary>
        /// Returns the label with its split history. The label must exist and have an item and
        /// rule, and mixed labels are rejected.
        /// </summary>
        private LabelSplitData GetSplitRecord(string no)
        {
            LabelSplitData labelSplitData = new LabelSplitData();
            PackingLabelEx packingLabel = Service.Resolve<PackingLabelExService>().GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel == null)
                throw new ValidationException("条码在标签查询表已经不存在".L10N());

            if ((!packingLabel.ItemId.HasValue) || (!packingLabel.ItemPackageRuleId.HasValue))
                throw new ValidationException("标签不能是空标签".L10N());

            if (packingLabel.IsMixPacking)
                throw new ValidationException("标签不能是混包标签".L10N());

            SetLabelData(labelSplitData, packingLabel);

            EntityList<PackingLabelLog> logs = Service.Resolve<PackingLabelLogService>().GetPackingLabelLogsForSplit(no);

            logs.ForEach(p =>
             {
                 labelSplitData.SplitRecord.Add(new BarCodeBase()
                 {
                     ItemCode = p.ItemCode,
                     ItemName = p.ItemName,
                     ItemUnitName = p.ItemUnitName,
                     No = p.No,
                     PackingTypeName = p.PackingTypeName,
                     Qty = p.Qty
                 });
             });

            return labelSplitData;
        }



        [ApiService("获取新条码")]
        [return: ApiReturn("获取新条码:newNo")]
        public virtual string GetLabelNo([ApiParameter("物料包装规则Id")]double itemPackageRuleId, [ApiParameter("包装类型Id")]double packingTypeId)
        {
            string result = string.Empty;

            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            ItemPackageRule itemPackageRule = RF.GetById<ItemPackageRule>(itemPackageRuleId);

            // The detail starts as a blank object, so a missing rule (or a rule with no details)
            // never reaches the "does not exist" error. Only a rule whose details lack this unit
            // does.
            ItemPackageRuleDetail itemPackageRuleDetail = new ItemPackageRuleDetail();
            if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.PackageUnitId == packingTypeId);

            if (itemPackageRuleDetail == null)
                throw new ValidationException("物料包装规则明细层级不存在");

            result = exServ.GetLabelNo(itemPackageRuleDetail);

            return result;
        }

        /// <summary>
        /// Derives a new number by appending "-1" to the given number. The rule and type ids are
        /// not used, and nothing checks that the result is free.
        /// </summary>
        [ApiService("获取新条码")]
        [return: ApiReturn("获取新条码:newNo")]
        public virtual string GetLabelNewNo([ApiParameter("物料包装规则Id")]double itemPackageRuleId, [ApiParameter("包装类型Id")]double packingTypeId, [ApiParameter("条码号")]string No)
        {
            string result = No;

            return result + "-1";
        }


        /// <summary>
        /// Passes only for an existing, unscrapped, non-mixed label that has no item yet, meaning a
        /// blank label that can receive content.
        /// </summary>
        [ApiService("检查条码")]
        public virtual void CheckNo([ApiParameter("条码")]string no)
        {
            PackingLabelExService serv = Service.Resolve<PackingLabelExService>();

            var lable = serv.GetLabelBaseData(no, true);
            if (lable == null)
                throw new ValidationException("指定条码:{0}不存在".L10nFormat(no));

            if (lable.IsScrapped)
                throw new ValidationException("指定条码:{0}已报废".L10nFormat(no));

            if (lable.IsMixPacking)
                throw new ValidationException("指定条码:{0}为混包条码".L10nFormat(no));

            if (lable.ItemId.HasValue)
                throw new ValidationException("指定条码:{0}必须为空标签".L10nFormat(no));
        }

        [ApiService("确认提交标签拆分数据")]
        public virtual void SubmitLabelSplitData([ApiParameter("确认提交数据")]SubmitSplitData data)
        {
            if(data.LabelNo.IsNullOrEmpty())
                throw new ValidationException("拆分标签条码为空".L10N());

            if (data.SplitDataList.Count == 0)
                throw new ValidationException("拆分记录为空".L10N());

            SubmitLabelSplit(data);
        }
        private void SubmitLabelSplit(SubmitSplitData data)
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            // Split targets are keyed by label number. A repeated number rejects the whole request
            // rather than adding the quantities.
            Dictionary<string, decimal> dicSplitData = new Dictionary<string, decimal>();

            if (data.SplitDataList != null && data.SplitDataList.Count > 0)
            {
                data.SplitDataList.ForEach(p =>
               {
                   if (!dicSplitData.ContainsKey(p.No))
                       dicSplitData.Add(p.No, p.Qty);
                   else
                       throw new ValidationException("拆分记录存在指定条码:[{0}]重复".L10nFormat(p.No));
               });
            }

            exServ.PackingLabelLabelSplitData(data.LabelNo, dicSplitData);
        }




        [ApiService("确认提交标签拆分2数据")]
        public virtual List<BarCodeBase> SubmitLabelSplitData2([ApiParameter("确认提交数据")]SubmitSplitData2 data)
        {
            if (StringExtension.IsNullOrEmpty(data.LabelNo))
                throw new ValidationException("拆分标签条码为空".L10N());

            if (data.QtyList.Count == 0)
                throw new ValidationException("拆分数量为空".L10N());

            var  result = SubmitLabelSplit2(data);

            return result;
        }
        private List<BarCodeBase> SubmitLabelSplit2(SubmitSplitData2 data)
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            List<string> clearnosTemp = new List<string>();
            // The list of numbers cleared by the split is not used here.
            var result = exServ.PackingLabelLabelSplitData2(data.LabelNo, data.QtyList, ref clearnosTemp, false);

            return result;
        }



        /// <summary>
        /// Checks shared by the inner scans: the label exists, is not scrapped, has no parent
        /// unless auto-unpack is on, is not an empty non-mixed label, and is not bound to an LPN.
        /// </summary>
        private void ValidateInPackageLabel(PackingLabelEx label, string no, bool isAutoUnPack)
        {
            PackingLabelExController exServ = Service.Resolve<PackingLabelExController>();

            if (label == null)
                throw new ValidationException("标签:[{0}]不存在".L10nFormat(no));

            if (label.IsScrapped)
                throw new ValidationException("标签:[{0}]已报废".L10nFormat(no));

            if ((!isAutoUnPack) && (!label.PackageNo.IsNullOrEmpty()))
                throw new ValidationException("标签:[{0}]不能有上级条码".FormatArgs(no));

            if ((!label.IsMixPacking) && (label.Qty == 0))
                throw new ValidationException("空标签:[{0}]不能进行操作".L10nFormat(no));

            exServ.ValidateLabelIsBindLpn(label, no);
        }
        /// <summary>
        /// Sets the order on the mix data from the label's assignment. Assigned serials take any
        /// assignment. In-stock serials only report one that is still Assigning. A bound label is
        /// looked up by its highest assignment and a top label by its own.
        /// </summary>
        private void SetPackingLabelAssignData(PackingLabelEx label, IList<LabelSnLocationData> labelSns, MixPackageNoData data)
        {
            PackingLabelAssignController serv = Service.Resolve<PackingLabelAssignController>();

            int count = labelSns.Count(p => p.SNState == SNState.Assign);
            if (count > 0)
            {
                PackingLabelAssign inbound;
                if (!label.PackageNo.IsNullOrEmpty())
                {
                    inbound = serv.GetHigestLabelAssign(label.No);
                }
                else
                {
                    inbound = serv.GetPackingAssign(label.No);
                }
                if (inbound != null)
                {
                    data.OrderNo = inbound.OrderNo;
                    data.PackageState = inbound.PackageState;
                }
            }
            else
            {
                count = labelSns.Count(p => p.SNState == SNState.InStorage);
                if (count > 0)
                {
                    PackingLabelAssign labelOutbound;
                    if (!label.PackageNo.IsNullOrEmpty())
                    {
                        labelOutbound = serv.GetHigestLabelAssign(label.No);
                    }
                    else
                    {
                        labelOutbound = serv.GetPackingAssign(label.No);
                    }

                    if (labelOutbound != null)
                    {
                        if (labelOutbound.PackageState == PackageState.Assigning)
                        {
                            data.OrderNo = labelOutbound.OrderNo;
                            data.PackageState = labelOutbound.PackageState;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds outer-package data for mixed packing from the label and every unscrapped
        /// lowest-level label beneath it. A label with no children falls back to its own serial
        /// location.
        /// </summary>
        private MixOutPackageNoData GetMixOutLabelData(PackingLabelEx label)
        {
            MixOutPackageNoData data = new MixOutPackageNoData();

            data.Id = label.Id;
            data.No = label.No;
            data.PackageNo = label.PackageNo;
            data.ItemId = label.ItemId.GetValueOrDefault();
            data.ItemCode = label.ItemCode;
            data.ItemName = label.ItemName;
            data.ItemPackageRuleId = label.ItemPackageRuleId;
            data.ItemExtProp = label.ItemExtProp;
            data.Qty = label.Qty;
            data.ItemUnitName = label.ItemUnitName;
            data.PackingTypeId = label.PackingTypeId;
            data.PackingTypeName = label.PackingTypeName;

            if ((label.ItemId != null)  && (label.ItemId > 0))
            {
                var dtls = Service.Resolve<PackageController>().GetItemPackageRuleDetailsByItemId(label.ItemId.Value,null,null, new EagerLoadOptions().LoadWithViewProperty());

                var ruleDtls = dtls.Select(p => new ItemPkgRuleDtlData
                {
                    ItemPkgRuleDetailId = p.Id,
                    PackageUnitId = p.PackageUnitId,
                    PackageUnitCode = p.PackageUnit.Code,
                    PackageUnitName = p.PackageUnitName,
                    PackageUnitType = p.PackageUnitType.ToLabel(),
                    PackageQty = p.LevelQty,
                    Qty = p.Qty,
                    Index = p.GetIndex(),
                });

                data.ItemPkgRulDtls.AddRange(ruleDtls);
            }

            List<LabelSnLocationData> list = new List<LabelSnLocationData>();
            var lowDatas = Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(label.No);
            var labels = lowDatas.Where(p => p.IsScrapped == false).ToList();
            if (labels.Any())
            {
                var allNos = labels.Select(p => p.No).Distinct().ToList();
                var dataList = Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(allNos, null);
                if (dataList.Any())
                {
                    // The first serial row that has a storage location stands for the pack,
                    // falling back to any row.
                    var onhandData = dataList.FirstOrDefault(p => p.StorageLocationId.HasValue);
                    if (onhandData == null)
                        onhandData = dataList.FirstOrDefault();
                    data.SnOnhandData = new SnByOnhandData();
                    data.SnOnhandData.WarehouseId = onhandData.WarehouseId.GetValueOrDefault();
                    data.SnOnhandData.LocId = onhandData.StorageLocationId.GetValueOrDefault();
                    data.SnOnhandData.Lpn = onhandData.Lpn;
                    list.AddRange(dataList);
                }

                var labelDetails = labels.Select(p => new MixLabelData
                {
                    No = p.No,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName
                });

                // Counts and sums only the direct children of this label, not every lowest-level
                // label.
                data.LowLevelCount = labels.Count(p => p.PackageNo == label.No);
                data.LowLevelQty = labels.Where(p => p.PackageNo == label.No).Sum(p => p.Qty);

                data.Labels.AddRange(labelDetails);
            }
            else
            {
                var sn = Service.Resolve<PackingLabelSnService>().GetLabelSnLocationData(label.No);
                if (sn != null)
                {
                    data.SnOnhandData = new SnByOnhandData();
                    data.SnOnhandData.WarehouseId = sn.WarehouseId.GetValueOrDefault();
                    data.SnOnhandData.LocId = sn.StorageLocationId.GetValueOrDefault();
                    data.SnOnhandData.Lpn = sn.Lpn;
                    list.Add(sn);
                }
            }

            SetPackingLabelAssignData(label, list, data);

            return data;
        }



        [ApiService("包装混包：获取是否混物料配置")]
        [return: ApiReturn("返回内包装数据:True 混物料，False 不混物料")]
        public virtual bool GetMixConfig()
        {
            bool result = false;

            PackingLabelExIsMixConfigValue packingLabelExIsMixConfigValue = ConfigService.GetConfig<PackingLabelExIsMixConfigValue>(new PackingLabelExIsMixConfig(), typeof(PackingLabelEx));

            if (packingLabelExIsMixConfigValue != null)
                result = packingLabelExIsMixConfigValue.IsMixItemPacking;

            return result;
        }

        [ApiService("包装混包：扫码内包")]
        [return: ApiReturn("返回内包装数据:MixInPackageNoData")]
        public virtual MixInPackageNoData GetMixInLabelData
            ([ApiParameter("内包")]string no,
             [ApiParameter("是否需要上级包装")]bool isHavePackageNo, 
             [ApiParameter("是否自动解绑")]bool isAutoUnPack,
             [ApiParameter("是否混物料")]bool isMixedItem
            )
        {
            PackingLabelSnService snServ = Service.Resolve<PackingLabelSnService>();
             
            MixInPackageNoData data = new MixInPackageNoData();

            var label = Service.Resolve<PackingLabelExService>().GetPackingLabel(no, false, new EagerLoadOptions().LoadWithViewProperty());

            ValidateInPackageLabel(label, no, isAutoUnPack);

            // ValidateInPackageLabel already performs these two checks, so they never fail here.
            if ((!isAutoUnPack) && (!label.PackageNo.IsNullOrEmpty()))
                throw new ValidationException("标签:[{0}]不能有上级条码".FormatArgs(no));

            if ((!label.IsMixPacking) && (label.Qty == 0))
                throw new ValidationException("空标签:[{0}]不能进行操作".L10nFormat(no));

            ValidReturnInspLabels(new EntityList<PackingLabelEx>() { label });

            data.Id = label.Id;
            data.No = label.No;
            data.PackageNo = label.PackageNo;
            data.ItemId = label.ItemId.GetValueOrDefault();
            data.ItemCode = label.ItemCode;
            data.ItemName = label.ItemName;
            data.ItemPackageRuleId = label.ItemPackageRuleId;
            data.ItemExtProp = label.ItemExtProp;
            data.Qty = label.Qty;
            data.ItemUnitName = label.ItemUnitName;
            data.PackingTypeId = label.PackingTypeId;
            data.PackingTypeName = label.PackingTypeName;
            double itemId = 0;


            if (!isMixedItem)
            {
                // A label with no item compares false here (lifted comparison), so it passes this
                // check and fails at ItemId.Value below.
                if (label.ItemId <= 0)
                {
                    throw new ValidationException("标签物料为空".L10N());
                }
                var dtls = Service.Resolve<PackageController>().GetItemPackageRuleDetailsByItemId(label.ItemId.Value,null,null, new EagerLoadOptions().LoadWithViewProperty());

                var items = Service.Resolve<PackageController>().GetSortPackingUnitsByRuleDtls(dtls);

                var highUnit = items.OrderByDescending(f => f.SortIndex).FirstOrDefault();

                // A label at the highest unit of the item's rules cannot be an inner package. When
                // the item has no rule units, highUnit is null and this throws.
                if ((label.PackingTypeId == highUnit.PackingUnit.Id))
                    throw new ValidationException("标签:[{0}]不能是包装规则中的最高包装类型".L10nFormat(no));

                if (!isHavePackageNo)
                {
                    var ruleDtls = dtls.Select(p => new ItemPkgRuleDtlData
                    {
                        ItemPkgRuleDetailId = p.Id,
                        PackageUnitId = p.PackageUnitId,
                        PackageUnitCode = p.PackageUnit.Code,
                        PackageUnitName = p.PackageUnitName,
                        PackageUnitType = p.PackageUnitType.ToLabel(),
                        PackageQty = p.LevelQty,
                        Qty = p.Qty,
                        Index = p.GetIndex(),
                    });

                    data.ItemPkgRulDtls.AddRange(ruleDtls);
                }
            }

            List<LabelSnLocationData> list = new List<LabelSnLocationData>();
            var lowDatas = Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(no);
            var labels = lowDatas.Where(p => p.IsScrapped == false).ToList();
            if (labels.Any())
            {
                // The item of the first lowest-level label with an item stands for the whole pack
                // when reading serial settings. If none has an item, this throws.
                itemId = labels.FirstOrDefault(f => f.ItemId > 0).ItemId.Value;
                var invHelper = Service.Resolve<ItemExtController>().GetItemStockData(itemId);
                data.IsSerialNumber = invHelper?.IsSerialNumber ?? false;
                if ((invHelper == null) || (invHelper.IsSerialNumber == false))
                {
                    data.SerialModel = null;
                }
                else
                {
                    data.SerialModel = (int)invHelper.SerialModel;
                }

                var allNos = labels.Select(p => p.No).Distinct().ToList();
                var dataList = snServ.GetLabelSnLocationDatas(allNos, null);

                if (dataList.Any())
                {
                    var onhandData = dataList.FirstOrDefault(p => p.StorageLocationId.HasValue);
                    if (onhandData == null)
                    {
                        onhandData = dataList.FirstOrDefault();
                    }
                    data.SnOnhandData = new SnByOnhandData();
                    data.SnOnhandData.WarehouseId = onhandData.WarehouseId.GetValueOrDefault();
                    data.SnOnhandData.LocId = onhandData.StorageLocationId.GetValueOrDefault();
                    data.SnOnhandData.Lpn = onhandData.Lpn;
                    list.AddRange(dataList);
                }

                var labelDetails = labels.Select(p => new MixLabelData
                {
                    No = p.No,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName
                });

                data.Labels.AddRange(labelDetails);
            }
            else
            {
                // An inner label must resolve to at least one unscrapped lowest-level label.
                throw new ValidationException("找不到最下级条码或条码已作废".L10N());
            }


            SetPackingLabelAssignData(label, list, data);


            return data;
        }


        [ApiService("包装混包：扫码外包")]
        [return: ApiReturn("返回外包装数据:MixOutPackageNoData")]
        public virtual MixOutPackageNoData GetMixOutLabelData
            ([ApiParameter("外包")]string outNo)
        {
            var label = Service.Resolve<PackingLabelExService>().GetPackingLabel(outNo, false, new EagerLoadOptions().LoadWithViewProperty());

            if (label == null)
                throw new ValidationException("标签:[{0}]不存在".L10nFormat(outNo));

            if (label.IsScrapped)
                throw new ValidationException("标签:[{0}]已报废".L10nFormat(outNo));

            // A bound label is checked against the pile table through its highest ancestor, since
            // the pile binding sits on the top package.
            if (label.PackageNo.IsNotEmpty())
            {
                var highLabel = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseData(label.No);

                //验证该标签是否已经绑定了电子垛
                int count = Service.Resolve<PileController>().GetPileDtlCountBySn(highLabel.No);

                if (count > 0)
                    throw new ValidationException("条码的最上级包装[{0}]在垛表中已绑定LPN".L10nFormat(highLabel));
            }
            else
            {
                //验证该标签是否已经绑定了电子垛
                int count = Service.Resolve<PileController>().GetPileDtlCountBySn(label.No);

                if (count > 0)
                    throw new ValidationException("条码在垛表中已绑定LPN".L10nFormat(label.No));
            }

            ValidReturnInspLabels(new EntityList<PackingLabelEx>() { label });

            MixOutPackageNoData data = GetMixOutLabelData(label);

            return data;
        }


        [ApiService("包装混包：提交")]
        [return: ApiReturn("返回外包装数据:MixOutPackageNoData")]
        public virtual string SubmitMixPackingLabels
            ([ApiParameter("提交数据")]MixPackageSubmitData data)
        {
            var serv = Service.Resolve<PackingLabelExService>();

            LabelCollectData labelCollectData = null;

            // The mix-binding runs in its own WMS transaction. Without Complete the binding is
            // rolled back. A null result from the binding call throws after commit.
            using (var txn = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                labelCollectData = serv.BindingMixPackingLabels(data.InNoList.Select(p => p.No).ToList(), data.OutNo, data.IsAutoUnPack , data.IsMixedItem);

                txn.Complete();
            }

            string result = labelCollectData.No;

            return result;
        }


        [ApiService("扫描库位/LPN：获取库位/LPN数据")]
        [return: ApiReturn("返回库位/LPN数据:LabelLocItemData")]
        public virtual LabelLocItemData GetLabelLocItemData
            ([ApiParameter("仓库Id")]double warehouseId,
             [ApiParameter("库位编码")]string locCode,
             [ApiParameter("LPN")]string lpn,
             [ApiParameter("物料编码")]string itemCode,
             [ApiParameter("物料扩展属性")]string itemExtPropName,
             [ApiParameter("物料批次号")]string itemlotCode
            )
        {
            var inv = Service.Resolve<InvOnhandController>();

            LabelLocItemData data = new LabelLocItemData();

            BaseKeywordData keyworlData = new BaseKeywordData()
            {
                LocationCode = locCode,
                LpnCode = lpn,
                ItemCode = itemCode,
                ItemExtPropName = itemExtPropName,
                LotCode = itemlotCode
            };

            var invHelper = Service.Resolve<ItemExtController>().GetItemStockData(itemCode);
            //数据库查询
            bool isSerialNumber = Service.Resolve<ItemExtController>().CheckIsSerialNumber(invHelper);
            var llOnhands = inv.GetLocItemLotLpnOnhands(warehouseId, keyworlData);


            // No on-hand rows returns empty data with no package rules, even when the item exists.
            if (!llOnhands.Any())
            {
                return data;
            }

            llOnhands.ForEach(p =>
            {
                data.LocDataList.Add(new LocData()
                {
                    WarehouseId = warehouseId,
                    LocId = p.StorageLocationId,
                    LocCode = p.StorageLocationCode,
                    Lpn = p.Lpn,
                    OnhandState = p.State,
                    OnhandStateStr = p.State.ToLabel(),
                    StorerCode = p.StorerCode, 
                    ProjectNo = p.ProjectNo,
                    TaskNo = p.TaskNo,
                    Qty = p.Qty,
                    AvailableQty = p.AvailableQty, 
                    ItemId = p.ItemId, 
                    ItemCode = p.ItemCode, 
                    ItemName = p.ItemName,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,  
                    LotCode = p.LotCode,
                        IsSerialNumber = isSerialNumber
                }
                );
            });

            // An unknown item code throws on item.Id.
            var item = Service.Resolve<ItemController>().GetItem(itemCode);
            var rules = Service.Resolve<PackageController>().GetItemPackageRule(item.Id, string.Empty);

            rules.ForEach(p =>
            {
                data.ItemPackageRuleDataList.Add(new ItemPackageRuleData()
                {
                    ItemPackageRuleId = p.Id, 
                    PackageRuleCode = p.Code,
                    PackageRuleName = p.Name,
                    IsDefault = p.IsDefault
                });

            });

            var ruleIds = rules.Select(p => p.Id).ToList();
            var packingRules = Service.Resolve<PackageController>().GetItemPkgRuleDtlList(ruleIds);
            packingRules.ForEach(p =>
            {
                data.ItemPackageRuleDtlDataList.Add(new ItemPackageRuleDtlData()
                {
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDtlId = p.Id,
                    PackageUnitName = p.PackageUnitName,
                    Qty = p.Qty,
                    IsSequence = p.IsSequence,
                    IsMasterUnit = p.IsMasterUnit
                });
            });

            return data;

        }



        [ApiService("确认提交标签生成数据")]
        [return: ApiReturn("返回生成标签数据列表: List<BarCodeBase>")]
        public virtual List<BarCodeBase> SubmitLabelGenerateData([ApiParameter("确认提交数据")]SubmitLabelGenerateData data)
        {
            if (data == null)
            {
                throw new ValidationException("确认提交数据为空".L10N());
            }

            List<BarCodeBase> result = new List<BarCodeBase>();

            var invHelper = Service.Resolve<ItemExtController>().GetItemStockData(data.ItemId);

            decimal generateTotalQty = (decimal)data.GenerateQty;

            var itemPkgRuleDtl = RF.GetById<ItemPackageRuleDetail>(data.ItemPkgRuleDtlId, new EagerLoadOptions().LoadWithViewProperty());

            if (itemPkgRuleDtl == null)
            {
                throw new ValidationException("物料包装规则明细不存在!".L10N());
            }

            // The number of labels comes from GetLabelNos for this rule detail and GenerateQty,
            // not from the quantity split below.
            var noList = Service.Resolve<PackingLabelExController>().GetLabelNos(itemPkgRuleDtl, data.GenerateQty);

            // Duplicate numbers inside one batch, or numbers already present in the serial table,
            // stop the whole request before anything is inserted.
            if (noList.Distinct().Count() != noList.Count())
            {
                throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
            }

            if (Service.Resolve<PackingLabelExController>().CheckIsExistSn(noList))
            {
                throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");

            }
            var lot = Service.Resolve<LotController>().GetLot(data.LotCode);
            bool isLocation = Service.Resolve<ItemExtController>().CheckIsLocation(invHelper);
            bool isBatch = Service.Resolve<ItemExtController>().CheckIsBatch(invHelper);
            // Every label from one request shares this timestamp flag, which groups the batch. The
            // format has second resolution.
            string generateLotFlag = DateTime.Now.ToString("yyMMddHHmmss");

            EntityList<PackingLabelEx> packingLabels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelSn> packingLabelSns = new EntityList<PackingLabelSn>();

            // Ids are reserved in one call for the whole batch. Each label takes the next id in
            // order and is its own root.
            var batchIds = Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(noList.Count);


            decimal packQty = data.PackQty;
            int n = 0;
            foreach (var no in noList)
            {
                PackingLabelEx packLabel = new PackingLabelEx();

                packLabel.No = no;
                packLabel.Id = batchIds[n];
                n++;
                packLabel.RootId = packLabel.Id;

                if (data.IsManual)
                {
                    packLabel.Qty = packQty;
                }
                else
                {
                    // Non-manual generation gives every label the full pack quantity while at
                    // least one full pack remains, or when no total was given (zero or less).
                    // Example with total 25 and pack 10: labels get 10 and 10, then the remaining
                    // 5 is below one pack.
                    if (generateTotalQty <= 0 || (generateTotalQty > 0 && generateTotalQty / packQty >= 1))
                    {
                        packLabel.Qty = packQty;
                    }
                    if (generateTotalQty > 0 && generateTotalQty / packQty < 1)
                    {
                        // The last partial label takes GenerateTotalQty modulo the pack quantity,
                        // using the original total rather than the running remainder. Example: 25
                        // % 10 = 5. If packQty is zero, the division above throws.
                        packLabel.Qty = data.GenerateTotalQty % packQty;
                    }
                }
                packLabel.Lot = data.LotCode;
                packLabel.GenerateDate = DateTime.Now;
                packLabel.IsPrinted = false;
                packLabel.PrintTimes = 0;
                packLabel.IsScrapped = false;
                packLabel.PrintDate = null;
                packLabel.SourceType = "PDA创建";

                // Lot attributes are copied only for batch-managed items. The lot lookup may
                // return null, in which case the attributes are set to null.
                if (isBatch)
                {
                    SetLabelLotData(packLabel, lot);
                }

                packLabel.ItemId = data.ItemId;
                packLabel.ItemExtProp = data.ItemExtProp;
                packLabel.ItemExtPropName = data.ItemExtPropName;
                packLabel.ItemPackageRuleId = data.ItemPkgRuleId;
                packLabel.PackingTypeId = itemPkgRuleDtl.PackageUnitId;
                packLabel.GenerateLotFlag = generateLotFlag;
                packLabel.IsSequence = data.IsSequence;
                packingLabels.Add(packLabel);


                // The running remainder drives the full-or-partial choice above. A label that is
                // neither full nor partial keeps its default Qty.
                generateTotalQty -= packLabel.Qty;

                if (data.IsSequence)
                {
                    packingLabelSns.Add(SetLabelSnData(packLabel, data, isLocation));
                }
                result.Add(new BarCodeBase()
                {
                    No = packLabel.No,
                    Qty = packLabel.Qty,
                    ItemCode = data.ItemCode,
                    ItemName = data.ItemName,
                    ItemUnitName = itemPkgRuleDtl.PackageUnitName
                });

            }

            // Labels are inserted before their serial rows, because each serial row points at its
            // label's preset id.
            Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Created);
            Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(packingLabelSns);
            return result;

        }

        private void SetLabelLotData(PackingLabelEx packlabel, CYVIVO.Inventory.Commom.Lot lot)
        {
            packlabel.ProductionDate = lot?.LotAtt01;
            packlabel.InvalidDate = lot?.LotAtt02;
            packlabel.ProductBatch = lot?.LotAtt04;
            packlabel.CollectTime = lot?.LotAtt03;
            packlabel.LotAtt05 = lot?.LotAtt05;
            packlabel.LotAtt06 = lot?.LotAtt06;
            packlabel.LotAtt07 = lot?.LotAtt07;
            packlabel.LotAtt08 = lot?.LotAtt08;
            packlabel.LotAtt09 = lot?.LotAtt09;
            packlabel.LotAtt10 = lot?.LotAtt10;
            packlabel.LotAtt11 = lot?.LotAtt11;
            packlabel.LotAtt12 = lot?.LotAtt12;
        }
        /// <summary>
        /// New serial rows always start in stock. Storage location is set only for items managed by
        /// location.
        /// </summary>
        private PackingLabelSn SetLabelSnData(PackingLabelEx packlabel, SubmitLabelGenerateData data, bool isLocation)
        {
            PackingLabelSn snModel = new PackingLabelSn();

            snModel.Sn = packlabel.No;
            snModel.SNState = SNState.InStorage;
            snModel.PackingLabelId = packlabel.Id;
            snModel.ItemId = data.ItemId;
            snModel.ItemExtProp = data.ItemExtProp;
            snModel.ItemExtPropName = data.ItemExtPropName;
            snModel.StorerCode = data.StorerCode;
            snModel.ProjectNo = data.ProjectNo;
            snModel.TaskNo = data.TaskNo;
            snModel.OnhandState = data.OnhandState;
            // The repair mark is written as an empty string, not null.
            snModel.RepairMark = "";
            snModel.WarehouseId = data.WarehouseId;
            snModel.Lpn = data.Lpn;
            if (isLocation)
            {
                snModel.Lpn = data.Lpn;
                snModel.StorageLocationId = data.LocId;
            }
            return snModel;
        }

        [ApiService("蓝牙指令：根据标签数据转换成蓝牙指令")]
        [return: ApiReturn("蓝牙指令")]
        public virtual string GetLabelBtCommand([ApiParameter("条码Id")] List<string> labelNos)
        {
            #region

            List<string> listCmd = new List<string>();
            string template = string.Empty;
            if (labelNos == null || labelNos.Count == 0)
            {
                throw new ValidationException("传入的标签为空".L10N());
            }

            var labels = Service.Resolve<PackingLabelExService>().GetPackingLabels(labelNos, new EagerLoadOptions().LoadWithViewProperty());

            if (labels.Count == 0)
            {
                throw new ValidationException("没有找到标签数据".L10N());
            }

            var asnNos = labels.Select(p => p.AsnNo).Distinct().ToList();

            var ctls = Service.Resolve<IReceipt>().GetAsnDatas(asnNos);

            // ToDictionary throws if two ASN records share an AsnNo. TryGetValue below throws if a
            // label's AsnNo is null.
            var AsnDic = ctls.ToDictionary(p => p.AsnNo);

            foreach (var item in labels)
            {
                RetAsnData rad;
                if (AsnDic.TryGetValue(item.AsnNo, out rad))
                    item.OrderType = rad.OrderType;
            }

            // Labels with no order type are kept here through the GetValueOrDefault comparison,
            // unless the default value of OrderType is itself the outsourced-return value; the
            // HasValue test covers them too.
            var listReturnLabel = labels.Where(t => t.OrderType.GetValueOrDefault() != OrderType.委外退料 || !t.OrderType.HasValue).OrderByDescending(t => t.No);
            var listRprack = labels.Where(t => t.OrderType.GetValueOrDefault() == OrderType.委外退料).OrderByDescending(t => t.No).ToList();

            //指定是WO退料打印的时候
            if (listRprack.Count > 0)
            {
                var config = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.WMS.Common.Configs.ReturnLabelExBtPrintValue>
                    (new CYVIVO.WMS.Common.Configs.ReturnLabelExBtPrintConfig(), typeof(CYVIVO.WMS.Common.PackingLabelEx));

                template = config?.BtTemplate;

                if (string.IsNullOrEmpty(template))
                {
                    throw new ValidationException("未配置退料标签蓝牙指令模板，请先维护标签查询中配置项中的【退料标签蓝牙打印配置】相关参数".L10N());
                }
                listRprack.ForEach(p =>
                {
                    RetAsnData tad;
                    AsnDic.TryGetValue(p.AsnNo, out tad);
                    string cmd = template
                        .Replace("{BarCode}", p.No)
                        .Replace("{WorkOrderNo}", tad?.WorkOrderNo)
                        .Replace("{EnterpriseName}", tad?.EnterpriseName)
                        .Replace("{TransactionCode}", tad?.TransactionCode)
                        .Replace("{ItemCode}", p.ItemCode)
                        .Replace("{ItemName}", p.ItemName)
                        .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                        .Replace("{ProductBatch}", p.ProductBatch)
                        .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                        .Replace("{CreateDate}", tad?.CreateDate.ToString("yyyy-MM-dd"))
                        .Replace("{LotAtt07}", tad?.LotAtt7)
                        .Replace("{Remark}", tad?.Remark)
                        .Replace("{No}", p.No)
                        .Replace("{FKH}", p.FKH).Replace("{ItemSourceType}", p.Item.ItemSourceType?.ToLabel())
                        .Replace("{InvalidDate}", p.InvalidDate.HasValue && p.InvalidDate.Value != DateTime.MaxValue ? p.InvalidDate.Value.ToString("yyyy-MM-dd") : string.Empty)
                        .Replace("{ItemUnitName}", p.ItemUnitName);
                    // Template line breaks are normalised to CRLF before sending. A template that
                    // already holds "\r\n" becomes "\r\r\n", because only the "\n" is replaced.
                    cmd = cmd.Replace("\n", "\r\n");
                    cmd = cmd + "\r\n";
                    listCmd.Add(cmd);
                });
            }
            else
            {
                //不指定WO退料打印 
                Dictionary<string, ErpWarehouse> labelErpWhDic = GetErpWhsByNos(labelNos);

                #region 生成默认

                //查询默认配置的蓝牙指令模板
                var defaultTemplate = GetDefaultTemplate();

                #endregion

                // Collects the distinct print templates reachable from the labels' ERP warehouses.
                // A template id found below but missing from this list is reported as not
                // existing.
                List<BtCmdPrint> prints = labelErpWhDic.Where(p => p.Value != null).Select(p => p.Value).Select(p => p.BtCmdPrint).Distinct().ToList();

                listReturnLabel.ForEach(p =>
                {
                    // Labels with no serial-location row tied to an ERP warehouse fall back to the
                    // default template. Template is reassigned for each label, so one label's
                    // choice never carries over to the next.
                    if (!labelErpWhDic.ContainsKey(p.No))
                    {
                        template = defaultTemplate;
                    }
                    else
                    {
                        //查询ERP子库对应的蓝牙指令模板
                        var erpWh = labelErpWhDic[p.No];
                        if (erpWh.BtCmdPrint == null)
                        {
                            template = defaultTemplate;
                        }
                        else
                        {
                            var btCmdPrint = prints.Where(w => w.Id == erpWh.BtCmdPrintId).FirstOrDefault();

                            if (btCmdPrint == null)
                            {
                                throw new ValidationException("ERP子库【{0}】维护的蓝牙模板配置不存在！".L10nFormat(erpWh.Code));
                            }

                            if (btCmdPrint.State != State.Enabled)
                            {
                                throw new ValidationException("模板配置【{0}】未启用，请先启用！".L10nFormat(btCmdPrint.Code));
                            }

                            if (String.IsNullOrEmpty(btCmdPrint.BtCmdModel))
                            {
                                throw new ValidationException("模板配置【{0}】未维护蓝牙指令模板参数，请先维护！".L10nFormat(btCmdPrint.Code));
                            }

                            template = btCmdPrint.BtCmdModel;
                        }
                    }

                    // The split name parts are not used in the template below.
                    var itemNameSplit = Split(p.ItemName, 10);

                    // Placeholders are replaced in order, so "{No}" is handled after "{BarCode}"
                    // and the other longer names. A null value passed to string.Replace removes
                    // the placeholder.
                    string cmd = template
                    .Replace("{BarCode}", p.No)
                    .Replace("{ErpWarehouse}", p.ErpWarehouse)
                    .Replace("{ProductBatch}", p.ProductBatch)
                    .Replace("{LOT}", p.Lot)
                    .Replace("{PrintTimes}", p.PrintTimes.ToString())
                    .Replace("{BatchQty}", p.BatchQty.ToString())
                    .Replace("{ProductionDate}", p.ProductionDate?.ToString("yyyy-MM-dd"))
                    .Replace("{BoxQty}", p.Qty.ToString())
                    .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                    .Replace("{InBoxNo}", p.InBoxNo)
                    .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                    .Replace("{ItemCode}", p.ItemCode)
                    .Replace("{ItemName}", p.ItemName)
                    .Replace("{Remark}", p.LotAtt07)
                    .Replace("{EnName}", p.ItemEnName)
                    .Replace("{EnSpecification}", p.ItemEnSpecification)
                    .Replace("{EnglishDescription}", p.EnglishDescription)
                    .Replace("{SuitModel}", p.ItemSuitModel)
                    .Replace("{AsnNo}", p.AsnNo)
                    .Replace("{No}", p.No)
                    .Replace("{FKH}", p.FKH).Replace("{ItemSourceType}", p.Item.ItemSourceType?.ToLabel())
                    .Replace("{InvalidDate}", p.InvalidDate.HasValue && p.InvalidDate.Value.Year < DateTime.MaxValue.Year ? p.InvalidDate.Value.ToString("yyyy-MM-dd") : string.Empty)
                    .Replace("{ItemUnitName}", p.ItemUnitName);
                    cmd = cmd.Replace("\n", "\r\n");
                    cmd = cmd + "\r\n";
                    listCmd.Add(cmd);
                });
            }
            // Each command already ends in CRLF, so joining with another CRLF leaves a blank line
            // between labels.
            string result = string.Join("\r\n", listCmd);

            return result;
            #endregion
        }

        [ApiService("蓝牙指令：根据标签数据转换成蓝牙指令")]
        [return: ApiReturn("蓝牙指令")]
        public virtual string GetLabelBtCommandText([ApiParameter("条码Id")] List<string> labelNos)
        {
            #region

            string result = string.Empty;
            var config = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.WMS.Common.Configs.PackingLabelExBtPrintConfigValue>
                    (new CYVIVO.WMS.Common.Configs.PackingLabelExBtPrintConfig(), typeof(CYVIVO.WMS.Common.PackingLabelEx));
            result = config?.BtTemplate;

            return result;
            #endregion
        }

        [ApiService("箱标签-蓝牙指令：根据标签数据转换成蓝牙指令")]
        [return: ApiReturn("箱标签-蓝牙指令")]
        public virtual string GetOutLabelBtCommand([ApiParameter("条码Id")] List<string> labelNos)
        {
            #region

            List<string> listCmd = new List<string>();
            string template = string.Empty;
            if (labelNos == null || labelNos.Count == 0)
            {
                throw new ValidationException("传入的标签为空".L10N());
            }

            var labels = Service.Resolve<PackingLabelExService>().GetPackingLabels(labelNos, new EagerLoadOptions().LoadWithViewProperty());

            if (labels.Count == 0)
            {
                throw new ValidationException("没有找到标签数据".L10N());
            }

            var children = Service.Resolve<PackingLabelExService>().GetPackingLabelsByParentNos(labelNos, new EagerLoadOptions().LoadWith(PackingLabel.CustomerProperty));

            var config = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.WMS.Common.Configs.FinProductLabelBtPrintConfigValue>
                    (new CYVIVO.WMS.Common.Configs.FinProductLabelBtPrintConfig(), typeof(CYVIVO.WMS.Common.PackingLabelEx));

            template = config?.BtTemplate;

            if (string.IsNullOrEmpty(template))
            {
                throw new ValidationException("未配置标签蓝牙指令模板，请先维护标签查询中配置项中的【箱标签-蓝牙指令模板配置】相关参数".L10N());
            }
            labels.ForEach(p =>
            {
                var itemNameSplit = Split(p.ItemName, 10);

                // Customer names come from the direct children of this box label, de-duplicated
                // and comma-joined. A box with no named children prints an empty string.
                var customer = children.Where(t => t.PackageNo == p.No && !string.IsNullOrWhiteSpace(t.Customer?.Name)).Select(t => t.Customer?.Name).Distinct();

                string customerNames = string.Empty;

                if (customer != null && customer.Any())
                    customerNames = string.Join(",", customer);

                string cmd = template
                .Replace("{BarCode}", p.No)
                .Replace("{ErpWarehouse}", p.ErpWarehouse)
                .Replace("{ProductBatch}", p.ProductBatch)
                .Replace("{LOT}", p.Lot)
                .Replace("{PrintTimes}", p.PrintTimes.ToString())
                .Replace("{BatchQty}", p.BatchQty.ToString())
                .Replace("{ProductionDate}", p.ProductionDate?.ToString("yyyy-MM-dd"))
                .Replace("{BoxQty}", p.Qty.ToString())
                .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                .Replace("{InBoxNo}", p.InBoxNo)
                .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                .Replace("{ItemCode}", p.ItemCode)
                .Replace("{ItemName}", p.ItemName)
                .Replace("{Remark}", p.LotAtt07)
                .Replace("{ProductDepartment}", p.ProductDepartment?.Name)
                .Replace("{AsnNo}", p.AsnNo)
                .Replace("{CustomerNames}", customerNames)
                .Replace("{No}", p.No);
                cmd = cmd.Replace("\n", "\r\n");
                cmd = cmd + "\r\n";
                listCmd.Add(cmd);

            });

            return string.Join("\r\n", listCmd);

            #endregion
        }

        /// <summary>
        /// Maps each serial number to the ERP warehouse of its storage location. Only non-scrapped
        /// labels in nos whose location has an ERP warehouse are included. The first row wins when
        /// a serial has several.
        /// </summary>
        public virtual Dictionary<string, ErpWarehouse> GetErpWhsByNos(List<string> nos)
        {
            var snList = this.Query<PackingLabelSn>()
                          .Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && nos.Contains(y.No) && !y.IsScrapped)
                          .Join<StorageLocation>((x, z) => x.StorageLocationId == z.Id && z.ErpWarehouseId > 0)
                          .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // Keys are the serial Sn, while callers look up by label No; SetLabelSnData in this
            // class writes the serial from the label No.
            var locDtos = snList.GroupBy(p => p.Sn)
                .ToDictionary(p => p.Key, s => s.FirstOrDefault().StorageLocation.ErpWarehouse);
            return locDtos;
        }
        /// <summary>
        /// Requires exactly the first default template, and that template must be enabled and have
        /// a command body. Any other case stops printing with a validation error rather than
        /// printing nothing.
        /// </summary>
        public virtual string GetDefaultTemplate()
        {
            var configs = this.Query<CYVIVO.WMS.BtCmdPrints.BtCmdPrint>().Where(p => p.IsDefault).FirstOrDefault();
            if (configs == null) throw new ValidationException("不存在默认的PDA蓝牙指令打印配置，请先维护！".L10N());

            if (configs.State != State.Enabled) throw new ValidationException("默认模板配置【{0}】未启用，请先启用！".L10nFormat(configs.Code));

            if (String.IsNullOrEmpty(configs.BtCmdModel)) throw new ValidationException("默认模板配置【{0}】未维护蓝牙指令模板参数，请先维护！".L10nFormat(configs.Code));
            return configs.BtCmdModel;
        }

        /// <summary>
        /// Splits a string into at most two display parts of maxLen characters each. Text beyond
        /// 2*maxLen is cut so the second part ends in "...". Example with maxLen 10 and a
        /// 25-character name: part one is chars 0-9, the remainder would be 15 (more than 10), so
        /// part two is chars 10-16 plus "...". A 14-character name gives chars 0-9 and chars 10-13.
        /// A null str throws on Length.
        /// </summary>
        string[] Split(string str, int maxLen)
        {
            string[] sRet = new string[2];
            string s1 = str, s2 = string.Empty, s3 = string.Empty; ;
            if (str.Length > maxLen)
            {
                s1 = str.Substring(0, maxLen);
                int leftLen = str.Length - maxLen;
                if (leftLen > maxLen)
                {
                    // The second part is cut to maxLen - 3 so that, with the three-dot suffix, it
                    // stays at maxLen characters.
                    leftLen = maxLen - 3;
                    s3 = "...";
                }
                s2 = str.Substring(maxLen, leftLen);
            }
            sRet[0] = s1;
            sRet[1] = s2 + s3;
            return sRet;
        }
    }

}
