/*
 * Issues and binds packing-label numbers and answers label, pallet and on-hand queries for a
 * partial controller behind IPackingLabel. New numbers come from the number rule on an item
 * package rule detail, through NumberRuleController. Quantity, binding and renumbering changes are
 * written through PackingLabelExService and PackingLabelSnService. Read methods query
 * PackingLabelEx, PackingLabelSn and PackingLabel directly, or read print and mixing settings from
 * ConfigService. The on-hand overloads all build on GetPackingOnhandGroup, adding only their own
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Data;
using CYVIVO.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Labels;
using CYVIVO.Common.NumberRules;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Items;
using CYVIVO.Core;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Inventory.Piles;
using CYVIVO.EventMessages;
using NormalState = CYVIVO.Domain.State;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
         : DomainController, IPackingLabel
    {
        /// <summary>
        /// 根据SplitNo获取条码编码
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual string GetLabelNoBySplitNo(string no)
        {
            // The label must carry both a packing type and an item package rule. The rule detail
            // whose PackageUnitId equals that packing type supplies the number rule used by
            // GetLabelNo.
            var label= AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(no);
            if (!label.PackingTypeId.HasValue || !label.ItemPackageRuleId.HasValue)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("标签的没有包装单位".L10N());
            }
           var packageRule = label.ItemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(a=>a.PackageUnitId==label.PackingTypeId.Value);
            return GetLabelNo(packageRule);

        }
        /// <summary>
        /// 生成标签编码
        /// </summary>
        /// <param name="itemPackageRultDtl"></param>
        /// <returns></returns>
        public virtual string GetLabelNo(ItemPackageRuleDetail itemPackageRultDtl)
        {
            // GenerateSegment yields a sequence, and only its first value is returned, or null if
            // it yields none.
            if (!itemPackageRultDtl.NumberRuleId.HasValue) throw new CYVIVO.Domain.Validation.ValidationException("物料包装规则明细未维护编码规则!".L10N()); 
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(itemPackageRultDtl.NumberRuleId.Value)
                .FirstOrDefault();
        }
        /// <summary>
        /// 生成条码编码
        /// </summary>
        /// <param name="itemPackageRultDtl"></param>
        /// <param name="generationQty"></param>
        /// <returns></returns>
        public virtual List<string> GetLabelNos(ItemPackageRuleDetail itemPackageRultDtl, int generationQty)
        {
            // Passes generationQty to GenerateSegment and returns every value it yields as a list.
            if (!itemPackageRultDtl.NumberRuleId.HasValue) throw new CYVIVO.Domain.Validation.ValidationException("物料包装规则明细未维护编码规则!".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(itemPackageRultDtl.NumberRuleId.Value, generationQty).ToList();
        }
        /// <summary>
        /// 更新条码数量
        /// </summary>
        public virtual void UpdateUpPackingLabel(string packageNo, decimal qty, List<double> labelIdLogs, OperateType operateType)
        {
            // qty is a delta added to the stored quantity, not a replacement. For example, a
            // stored 10 with qty -10 gives 0, and the label is then also flagged as scrapped. An
            // empty packageNo or an unknown label changes nothing.
            var service = AppRuntime.Service.Resolve<PackingLabelExService>();
            if (packageNo.IsNotEmpty())
            {
                var pkLabel = service.GetLabelBaseData(packageNo);
                if (pkLabel != null)
                {
                    
                    var updateQty = pkLabel.Qty+qty;
                    service.UpdatePackingLabels(new List<double> { pkLabel.Id },
                        query => {
                            query.Set(p => p.Qty, updateQty);
                            query.Set(p => p.IsScrapped, updateQty == 0);
                        }
                       , operateType);
                }
            }
        }
        
        /// <summary>
        /// 应用于包材的绑定操作
        /// </summary>
        /// <param name="packingLabelData"></param>
        /// <param name="packingLabelList"></param>
        public virtual void UpdatePackingLabels(PackingLabelEx packingLabelData, EntityList<PackingLabelEx> packingLabelList)
        {
            // Duplicate numbers in the child list are collapsed before the bound-check, so a label
            // listed twice is counted once.
            List<string> nos = packingLabelList.Select(p => p.No).ToList().Distinct().ToList();

            //验证条码是否已经已经绑定
            var hasPackageNoCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasPackageNoCount(nos);
            // Any child that already has a parent package stops the whole binding before anything
            // is written.
            if (hasPackageNoCount > 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("包装已经绑定,不能再进行绑定操作!");
            }
             
            //解绑本次绑定的所有条码中高层的PackNo
            var roots = packingLabelList.Select(f => f.RootId).ToList().Distinct().ToList();
            // Runs before the children are re-pointed. It is given every distinct current root of
            // the children plus the new parent's root.
            AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabelByRootId(roots, packingLabelData.RootId);
            // The in-memory children get both the parent's number and RootId. The persisted update
            // below sets only PackageNo, tagged OperateType.Binding.
            packingLabelList.ForEach(p =>
            {
                p.PackageNo = packingLabelData.No;//设置条码明细的父高层Id和rootId
                p.RootId = packingLabelData.RootId;
            });

            AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(packingLabelList.Select(f => f.Id).ToList().Distinct().ToList(), e => { e.Set(p => p.PackageNo, packingLabelData.No); },
                OperateType.Binding);
        }
        /// <summary>
        /// 标签编码变更
        /// </summary>
        /// <param name="nos"></param>
        /// <param name="isScrapped"></param>
        public virtual void ChangePackingLabelNo(List<string> nos, bool isScrapped = true)
        {
            // Renumbers labels whose serial rows are in OutStorage. The state is checked again per
            // row after the service filter.
            var labelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var findSnData = labelSnService.GetLabelSnBaseDatas(nos, new List<SNState> { SNState.OutStorage });
            findSnData.ForEach(p => {
                if (p.State == SNState.OutStorage)
                {
                    // The new number is generated from the Code of the PmId label when PmId is
                    // set; otherwise an empty string is passed to the generator.
                    var newLabelNo = labelExService.GeneratorPackingLabelNo(p.PmId.HasValue ?  labelExService.GetLabelBaseData(p.PmId.Value).Code : string.Empty);
                    // Scrap-type outbound rows keep their label No and SplitNo; every other out
                    // type has both replaced with the new number.
                    if (p.OutType != CYVIVO.Inventory.Commom.OutType.SCRA)
                    {
                        labelExService.UpdatePackingLabel(p.LabelId.Value, query =>
                        {
                            query.Set(o => o.No, newLabelNo);
                            query.Set(m => m.SplitNo, newLabelNo);
                        });
                    }
                    // The serial row's Sn is always rewritten, whatever the out type, so it
                    // matches the new number.
                    labelSnService.UpdatePackingLabelSn(p.LableSnId.Value, query =>
                    {
                        query.Set(o => o.Sn, newLabelNo);
                    });
                }
            });
        }

        /// <summary>
        /// Reads the mixed-barcode number rule from the PackingLabelEx print config, returning null
        /// when the config or the rule is absent.
        /// </summary>
        public virtual NumberRule GetPackingLabelExNoRule()
        {
            var config = ConfigService.GetConfig(new PackingLabelExPrintConfig(), typeof(PackingLabelEx));
            if (config == null || config.MixBacodeRule == null) return null; return config.MixBacodeRule;
        }
        /// <summary>
        /// Returns the mixed-label print template, or null when the config or template is absent.
        /// </summary>
        public virtual PrintTemplate GetPackingLabelExTemplate()
        {
            var config = ConfigService.GetConfig(new PackingLabelExPrintConfig(), typeof(PackingLabelEx));
            if (config == null || config.MixLabelTemplate == null) return null; return config.MixLabelTemplate;
        }
        /// <summary>
        /// Returns the plain label template from the same config, or null when missing.
        /// </summary>
        public virtual PrintTemplate GetPackingLabelExDefaultTemplate()
        {
            var config = ConfigService.GetConfig(new PackingLabelExPrintConfig(), typeof(PackingLabelEx));
            if (config == null || config.LabelTemplate == null) return null; return config.LabelTemplate;
        }
        public virtual PackingLabelExPrintConfigValue GetPackingLabelExConfigValue()
        {
            return ConfigService.GetConfig(new PackingLabelExPrintConfig(), typeof(PackingLabelEx));
        }
        /// <summary>
        /// Treats a missing mix config as mixing disallowed (false).
        /// </summary>
        public virtual bool GetPackingLabelExIsMixItem()
        {
            var config = ConfigService.GetConfig(new PackingLabelExIsMixConfig(), typeof(PackingLabelEx));
            if (config == null) return false; return config.IsMixItemPacking;
        }
        /// <summary>
        /// 校验是否为整箱
        /// </summary>
        public virtual List<string> CheckWholePackage(List<string> sns)
        {
            // An empty sns list returns an empty result without querying.
            var rst = new List<string>();
            if (sns.Any())
            {
                // Loads the labels the service reports for the given serials. If every returned
                // number is among sns, the result stays empty and the selection counts as whole.
                var lblExs = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(sns);
                //最低层
                var noSet = lblExs.Select(a => a.No).ToList();
                if (noSet.Any(a => !sns.Contains(a)))
                {
                    // Example: sns = [A1, A2] and the returned labels are A1, A2 and A3 under root
                    // R. A3 is missing, so R is incomplete and the result is [A1, A2, A3]: every
                    // returned number under each incomplete root, including those already
                    // supplied.
                    var notInNos = noSet.Where(a => !sns.Contains(a)).Select(a => a).ToList();
                    var notEnoughRoots = lblExs.Where(a => notInNos.Contains(a.No)).Select(a => a.RootId).ToList();
                    rst = lblExs.Where(a => notEnoughRoots.Contains(a.RootId)).Select(a => a.No).ToList();
                }
            }
            return rst;
        }

        public virtual void ValidateLabelIsBindLpn(PackingLabelEx label, string no)
        {
            // A null label is accepted silently with no pile check.
            if(label == null)
            {
                return;
            }

            // A label nested in a package is checked through the number of its highest ancestor.
            // An unpacked label is checked by the number given.
            if (label.PackageNo.IsNotEmpty())
            {
                var parentNo = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseData(no);
                AppRuntime.Service.Resolve<PileController>().ValidatePileDtlSns(new List<string> { parentNo.No });
            }
            else
            {
                AppRuntime.Service.Resolve<PileController>().ValidatePileDtlSns(new List<string> { no });
            }
        }

        /// <summary>
        /// Always false here. Being virtual, a derived controller may override it.
        /// </summary>
        public virtual  bool ValidIsPcbCombineItem(double itemId)
        {
            return false;
        }

        public virtual List<PalletData> GetPalletDatas(List<string> nos)
        {
            var labelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // Each result pairs a pallet number with the requested label it was found through.
            var rst = new List<PalletData>();
            var findPallet = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(nos, new EagerLoadOptions().LoadWith(PackingLabel.PackingTypeProperty));
            if (findPallet.Count() == 0) return rst;
            //栈板
            findPallet.Where(p => p.PackageUnitType.GetValueOrDefault() == PackageUnitType.Pallet).ForEach(p =>
             {
                 rst.Add(new PalletData { PalletNo = p.No, ParentNo = p.No });
                 nos.Remove(p.No);
             });

            // Every found label with a parent, pallets included, contributes its parent number,
            // de-duplicated, for the parent lookup.
            var parentNos = findPallet.Where(p => p.PackageNo.IsNotEmpty()).Select(f => f.PackageNo).Distinct().ToList();
            if (parentNos.Count > 0)
            {
                var parentPallet = labelService.GetPackingLabels(parentNos);
                var pallets = parentPallet.Where(p => p.PackageUnitType.GetValueOrDefault() == PackageUnitType.Pallet).ToList();
                pallets.ForEach(p =>
                {
                    // Only the first requested label with that pallet as parent is paired. Other
                    // children of the same pallet produce no extra entry.
                    var upItem = findPallet.FirstOrDefault(a => a.PackageNo == p.No);
                    if (upItem != null)
                    {
                        rst.Add(new PalletData { PalletNo = p.No, ParentNo = upItem.No });
                    }
                });

            }
            return rst;
        }

        public virtual EntityList<PackingLabelEx> GetPackingLabelExByCodes(List<string> codes)
        {
            // Matches labels by No through SplitContains and eager-loads the view properties.
            return codes.SplitContains(pCodes =>
             {
                 return this.Query<PackingLabelEx>().Where(p => pCodes.Contains(p.No))
                  .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
             });
        }

        /// <summary>
        /// Same lookup by No, but the caller chooses the eager-load options, null meaning none are
        /// passed.
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelExByNos(List<string> nos, EagerLoadOptions eagerLoadOptions = null)
        {
            return nos.SplitContains(pCodes =>
            {
                return this.Query<PackingLabelEx>().Where(p => pCodes.Contains(p.No))
                 .ToList(eagerLoadOptions: eagerLoadOptions);
            });
        }
        public virtual PackingLabelEx GetPackingLabelExByNo(string no)
        {
            // Returns the first label with this exact number, or null when none matches.
            return this.Query<PackingLabelEx>().Where(p => p.No == no)
                 .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<PackingLabelEx> GetPackingLabelExByItems(List<double> Items)
        {
            return Items.SplitContains(pCodes =>
            {
                // Filters on ItemId.Value, so only labels with an item can match.
                return this.Query<PackingLabelEx>().Where(p => pCodes.Contains(p.ItemId.Value))
                 .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            });
        }
        public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<string> codes)
        {
            return codes.SplitContains(pCodes =>
            {
                // Looks up serial rows by Sn rather than labels by No.
                return this.Query<PackingLabelSn>().Where(p => pCodes.Contains(p.Sn))
                 .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            });
        }
        /// <summary>
        /// 获取非满仓库存组
        /// </summary>
        /// <param name="queryAction"></param>
        /// <returns></returns>
        public virtual IList<PackingOnhandView> GetPackingOnhandGroup(Action<IEntityQueryer<PackingLabelEx>> queryAction = null)
        {
            // Alias p is the label, h its root label via RootId, s its serial rows. A row counts
            // only if the serial is in Assign or InStorage state and its warehouse, location and
            // area are all enabled and unfrozen. The location must also not be out-locked,
            // count-locked or a backup location.
            var query = DB.Query<PackingLabelEx>("p")
                .Join<PackingLabel>((p, h) => h.Id == p.RootId)
                .Join<PackingLabelSn>((p, s) => s.PackingLabelId == p.Id
                    && (s.SNState == SNState.Assign || s.SNState == SNState.InStorage))
                .Join<PackingLabelSn, Warehouse>((s, w) => s.WarehouseId == w.Id && !w.IsFrozen && w.State == NormalState.Enable)
                .Join<PackingLabelSn, StorageLocation>((s, l) => s.StorageLocationId == l.Id && !l.IsFrozen && l.State == NormalState.Enable
                    && !l.IsOutLock && !l.IsCountLock && !l.IsBackup)
                .Join<StorageLocation, StorageArea>((l, a) => l.AreaId == a.Id && !a.IsFrozen && a.State == NormalState.Enable)
                ;
            // The caller's filter is applied before projection and grouping, so it can use the
            // joined root label as well as the label.
            if (queryAction == null) { }
            else queryAction(query);

            // Quantities are summed per root package number, item, place, lot, LPN, extended
            // properties, storer, project, task and on-hand state. Example: two unscrapped labels
            // of 5 and 3 under one root in the same location give one row with Qty 8. Scrapped
            // labels are left out of the sum.
            query.Select<PackingLabel, PackingLabelSn>((p, h, s) => new
            {
                PackageNo = h.No,
                p.ItemId,
                s.WarehouseId,
                s.StorageLocationId,
                p.Lot,
                s.Lpn,
                p.ItemExtProp,
                p.ItemExtPropName,
                s.StorerCode,
                s.ProjectNo,
                s.TaskNo,
                s.OnhandState,
                Qty = p.Qty.SUM()
            })
            .GroupBy<PackingLabel, PackingLabelSn>((p, h, s) => new
            {
                h.No,
                p.ItemId,
                s.WarehouseId,
                s.StorageLocationId,
                p.Lot,
                s.Lpn,
                p.ItemExtProp,
                p.ItemExtPropName,
                s.StorerCode,
                s.ProjectNo,
                s.TaskNo,
                s.OnhandState
            })
            .Where(p => !p.IsScrapped);
            var rst = query.ToList<PackingOnhandView>();
            return rst;
        }

        /// <summary>
        /// 获取非满仓库存组
        /// </summary>
        /// <param name="pkgNo"></param>
        /// <returns></returns>
        public virtual List<PackingOnhandView> GetPackingOnhandView(string pkgNo)
        {
            var rst = GetPackingOnhandGroup(query =>
            {
                // A null or empty pkgNo adds no filter, so every group is returned.
                if (!pkgNo.IsNullOrEmpty())
                {
                    query.Where<PackingLabel>((p, h) => h.No == pkgNo);
                }
            }).ToList();
            return rst;
        }

        /// <summary>
        /// 获取非满仓库存组
        /// </summary>
        /// <param name="pkgNos"></param>
        /// <returns></returns>
        public virtual List<PackingOnhandView> GetPackingOnhandView(List<string> pkgNos)
        {
            var rst = new List<PackingOnhandView>();
            // Runs the group query once per chunk of numbers that SplitDataExecute hands in as
            // sons (1000 is passed as its size), and appends each chunk's rows.
            pkgNos.SplitDataExecute(sons =>
            {
                var _rst = GetPackingOnhandGroup(query =>
                {
                    if (pkgNos.Any())
                    {
                        query.Where<PackingLabel>((a, b) => sons.Contains(b.No));
                    }
                }).ToList();
                rst.AddRange(_rst);
            },1000);
            return rst;
        }
        /// <summary>
        /// 获取非满仓库存组
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual List<PackingOnhandView> GetPackingOnhandView(List<double> itemIds)
        {
            var rst = GetPackingOnhandGroup(query =>
           {
               // An empty itemIds list adds no item filter and returns all groups.
               if (itemIds.Any())
               {
                   query.Where(p => itemIds.Contains(p.ItemId.Value));
               }
           }).ToList();
            return rst;
        }
    }

}
