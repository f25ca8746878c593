/*
 * Binds one or more existing packing labels under a parent label, creating the parent when it is
 * not found, and persists the new hierarchy. Execute runs a fixed sequence. LoadData fills the
 * label tree, the labels to bind, the parent's tree and the package rule details.
 * UnBindingPackageLabels can detach the labels from their current parents. ValidateData checks
 * scrap, item, lot, serial, quantity and level rules. BindingPackingLabels writes the parent
 * number and root and moves assignments and mixed-item details. The dictionaries filled by
 * LoadData are instance state read by every later step, so the steps only work in that order on
 * one instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Piles;
using CYVIVO.CSM;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages.Datas;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.WMS.Common.Datas;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.Labels.Handles
{
    /// <summary>
    /// Per-call state lives in the instance dictionaries, and bindingLabelDic is filled with Add
    /// and never cleared, so a second Execute on the same instance with a number already present
    /// makes Add throw.
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(BindingLabelHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class BindingLabelHandle
    {
        /// <summary>
        /// Labels being bound, keyed by their No; LoadData fills it, and validation, parent
        /// creation and binding all read it.
        /// </summary>
        public Dictionary<string, LabelCollectData> bindingLabelDic { get; set; } = new Dictionary<string, LabelCollectData>();
        /// <summary>
        /// 包含所有的数据
        /// </summary>
        private Dictionary<string, LabelCollectData> bingdingToParentLabelDic = new Dictionary<string, LabelCollectData>();

        /// <summary>
        /// Resolved once when the instance is built; used to load the label tree and to write
        /// PackageNo and root changes.
        /// </summary>
        private readonly PackingLabelExDao packingLabelExDao = AppRuntime.Service.Resolve<PackingLabelExDao>();
        /// <summary>
        /// Loads the serial numbers under the label roots for ValidationLabelSns.
        /// </summary>
        private readonly PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
        /// <summary>
        /// Writes the change log after UpdatePackingLabels reports updated rows.
        /// </summary>
        private readonly PackingLabelLogService packingLabelLogService = AppRuntime.Service.Resolve<PackingLabelLogService>();


        /// <summary>
        /// 条码与序列号
        /// </summary>
        private Dictionary<string, LabelSnLocationData> labelSnDic;
        /// <summary>
        /// 包装规则
        /// </summary>
        private Dictionary<double, List<ItemPackageRuleDtlData>> ruleDetailDic;

        /// <summary>
        /// 是否自动解除包装关系
        /// </summary>
        public bool IsAutoUnPack { get; set; } = false;

        /// <summary>
        /// 是否允许混物料包装
        /// true->  有物料包装规则且仅第一层级能混物料;
        /// false-> 不允许混物料包装;
        /// null-> 允许混物料
        /// </summary>
        public bool? IsMixItemPacking { get; set; } = null;

        /// <summary>
        /// 所有的条码数据,包含整棵树
        /// </summary>
        public Dictionary<string, LabelCollectData> LabelTreeDic { get; set; } = null;
        /// <summary>
        /// Produces one label number from the number rule on a package rule detail; a detail
        /// without NumberRuleId is rejected.
        /// </summary>
        private string GetLabelNo(ItemPackageRuleDtlData itemPackageRultDtl)
        {
            if (!itemPackageRultDtl.NumberRuleId.HasValue)
                throw new CYVIVO.Domain.Validation.ValidationException("物料包装规则明细未维护编码规则!".L10N());

            // Asks GenerateSegment for one number; FirstOrDefault yields null if none comes back.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(itemPackageRultDtl.NumberRuleId.Value, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// Reads the PackingLabelEx print config and generates one number from its mix number rule;
        /// CreateParentLabel uses this whenever IsMixItemPacking is not false.
        /// </summary>
        private string GetMixItemRuleNo()
        {
            var configValue = ConfigService.GetConfig((new PackingLabelExPrintConfig() as ModuleConfig<PackingLabelExPrintConfigValue>), typeof(PackingLabelEx));
            if (configValue == null || configValue.MixBacodeRule == null)
                throw new CYVIVO.Domain.Validation.ValidationException("请配置包装规则明细条码生成规则或混包条码生成规则".L10N());

            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.MixNumberRuleId.Value, 1, null).FirstOrDefault();
        }

        /// <summary>
        ///获取父层明细
        /// </summary> 
        public virtual ItemPackageRuleDtlData GetParentItemPackageRuleDetail(double itemPackageRuleId, double packageTypeId)
        {
            // The fallback is a new, empty detail rather than null, so when no higher level exists
            // the caller still gets an object; ValidatBindingLabels treats an Id of 0 as that
            // case.
            ItemPackageRuleDtlData result = new ItemPackageRuleDtlData();
            List<ItemPackageRuleDtlData> rootItemPackageRuleDetails;
            ruleDetailDic.TryGetValue(itemPackageRuleId, out rootItemPackageRuleDetails);

            // The current level is the detail whose PackageUnitId matches the label's packing
            // type.
            var currentPackageUnitDetail = rootItemPackageRuleDetails.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRuleId && p.PackageUnitId == packageTypeId);
            if (rootItemPackageRuleDetails.Count > 0 && currentPackageUnitDetail != null)
            {
                // Walks the details from smallest Qty up and takes the first whose Index is above
                // the current one. Example: box Index 1 Qty 10, carton Index 2 Qty 50, pallet
                // Index 3 Qty 500; for a box the order is 10, 50, 500 and carton is the first with
                // Index > 1.
                foreach (var packageUnitDetail in rootItemPackageRuleDetails.OrderBy(p => p.Qty))
                {
                    if (packageUnitDetail.Index > currentPackageUnitDetail.Index)
                    {
                        result = packageUnitDetail;
                        break;
                    }
                }
            }
            return result;
        }


        /**
         * 验证序列号状态、序列号的仓库、库位、LPN信息是否一致
         */
        private void ValidationLabelSns(List<double> rootIds, EntityList<ItemStockData> itemStockDatas)
        {
            // With no roots or no stock rows nothing is loaded, and labelSnDic keeps its earlier
            // value, null on a fresh instance, which BindingPackingLabels then passes on.
            if (rootIds == null || rootIds.Count == 0 || itemStockDatas == null || itemStockDatas.Count == 0)
            {
                return;
            }

            //获取条码的序列号数据
            List<LabelSnLocationData> labelSns = packingLabelSnService.GetLabelSnLocationDatasByRootIds(rootIds);

            // The first serial that is in storage or assigned becomes the reference; if none is,
            // no state or location check is made.
            LabelSnLocationData labelSn = labelSns.FirstOrDefault(s => s.SNState == SNState.InStorage || s.SNState == SNState.Assign);
            if (labelSn != null)
            {
                // Once one serial qualifies, every serial under these roots must be in storage or
                // assigned.
                if (labelSns.Any(c => c.SNState != SNState.InStorage && c.SNState != SNState.Assign))
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("序列号状态不是入库或分配!".L10N());
                }
                // All serials must share the reference's warehouse, storage location and LPN.
                if (labelSns.Any(c => (c.WarehouseId != labelSn.WarehouseId || c.StorageLocationId != labelSn.StorageLocationId || c.Lpn != labelSn.Lpn)))
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("序列号的仓库或库位或LPN不一致!".L10N());
                }
            }
            // Keyed by Sn, so a duplicate serial number makes ToDictionary throw.
            labelSnDic = labelSns.ToDictionary(p => p.Sn);
        }


        /// <summary>
        /// 验证包装关系
        /// 1、上级条码的数量与绑定条行的数量总和要相等
        /// 2、上级包装与绑定条码关系，必须相同。
        /// 3、条码必须为同一物料；
        /// </summary>
        public virtual void ValidatBindingLabels(string bindingParentNo, LabelCollectData bindingParentLabel)
        {
            // An empty or "*" parent number means a new parent is to be created, so only a named
            // but missing parent is an error; ValidateData calls this only with a non-null parent.
            if (bindingParentNo.IsNotEmpty() && !bindingParentNo.Equals("*") && bindingParentLabel == null)
                throw new CYVIVO.Domain.Validation.ValidationException("上级包装[{0}]不存在".FormatArgs(bindingParentNo));
            if (bindingParentLabel.IsScrapped)
                throw new CYVIVO.Domain.Validation.ValidationException("上级包装[{0}]已报废".L10nFormat(bindingParentLabel.No));
            if (bindingParentLabel.IsSequence)
                throw new CYVIVO.Domain.Validation.ValidationException("上级包装[{0}]是序列号条码".L10nFormat(bindingParentLabel.No));


            //后台控制绑定的上级条码数量必须与绑定记录的数量汇总相等，
            var bindingSumQty = bindingLabelDic.Values.Sum(p => p.Qty);
            // Children already directly under the parent (PackageNo equal to its No) count toward
            // the total together with the labels being bound.
            var bindedSumQty = bingdingToParentLabelDic.Where(p => p.Value.PackageNo == bindingParentLabel.No).Sum(p => p.Value.Qty);
            // Example: parent Qty 10, two labels of 3 being bound and an existing child of 4 gives
            // 3 + 3 + 4 = 10 and passes; a parent Qty of 0 or less skips the check.
            if (bindingParentLabel.Qty > 0 && bindingParentLabel.Qty != bindingSumQty + bindedSumQty)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("上级包装数量与扫描记录汇总数量不相等".L10N());
            }

            //上级包装必须和绑定条码的产品必须一致
            if (bindingLabelDic.Values.Any(p => p.ItemId != bindingParentLabel.ItemId))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("上级包装产品与绑定标签的产品不一致".L10N());
            }

            //批次必须一致
            if (bindingLabelDic.Values.Any(p => p.Lot != bindingParentLabel.Lot))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("上级包装批次与绑定标签的批次不一致".L10N());
            }

            //包装规则必须一致
            if (bindingLabelDic.Values.Any(p => p.ItemPackageRuleId != bindingParentLabel.ItemPackageRuleId))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("上级包装物料包装规则与绑定标签的物料包装规则不一致".L10N());
            }

            //必须是逐级向上绑定，不能跨级;
            var bindingLabelFirst = bindingLabelDic.Values.FirstOrDefault();
            // The level is checked only on the first label, since the checks above already force
            // every label to share its rule; labels without a rule skip the level check.
            if (bindingLabelFirst.ItemPackageRuleId.HasValue)
            {
                // Needs PackingTypeId to have a value on the first label.
                var itemPackageRuleDetail = GetParentItemPackageRuleDetail(bindingLabelFirst.ItemPackageRuleId.Value, bindingLabelFirst.PackingTypeId.Value);
                //判空，是担心前台的缓存有可能被修改
                if (itemPackageRuleDetail == null)
                    throw new CYVIVO.Domain.Validation.ValidationException("包装层级不正确".L10N());

                //已经是最高层级,不能再向上绑定
                if (itemPackageRuleDetail.Id == 0)
                    throw new CYVIVO.Domain.Validation.ValidationException("条码:{0}包装层级已经是最上级!".L10nFormat(bindingLabelFirst.No));

                // The parent's packing type must be exactly the next level above the bound labels,
                // so skipping a level is rejected.
                if (bindingParentLabel.PackingTypeId != itemPackageRuleDetail.PackageUnitId)
                    throw new CYVIVO.Domain.Validation.ValidationException("上级包装与绑定标签的包装层级关系不正确".L10N());

            }
        }

        /// <summary>
        /// 绑定包装条码同步给直通车的顺序拣货任务
        /// </summary>
        /// <param name="bindingNos">绑定条码</param>
        /// <param name="bindingParentNo">绑定到上级条码</param>
        private void UpdateBindLabelAssign(List<string> bindingNos, string bindingParentNo)
        {
            // Looks up assignments by the bound labels' own numbers; with none, nothing changes.
            var packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            var packingLabelAssigns = packingLabelAssignController.GetPackingLabelAssigns(bindingNos, null);
            if (packingLabelAssigns.Any())
            {
                //因为所有条码的订单信息都是一样的
                PackingLabelAssign packingLabelAssign = packingLabelAssigns.FirstOrDefault();
                // The new assignment for the parent takes order, entity type and states from the
                // first existing assignment only.
                PackAssignData packAssignData = new PackAssignData
                {
                    PackageNo = bindingParentNo,
                    OrderNo = packingLabelAssign.OrderNo,
                    EntityType = packingLabelAssign.EntityType,
                    State = packingLabelAssign.PackageState,
                    LastState = packingLabelAssign.LastState
                };
                packingLabelAssignController.CreatePackingAssign(new List<PackAssignData>() { packAssignData }, TransType.BindingCreated);
                packingLabelAssignController.DeletePackingAssign(packingLabelAssigns.ToList(), TransType.BindingDelete);
            }
           
        }

        /// <summary>
        /// 创建包装父条码
        /// </summary>
        /// <param name="bindingParentNo">绑定到上级条码</param>
        private LabelCollectData CreateParentLabel(ref string bindingParentNo)
        {
            // The new parent starts its own tree: RootId equals its generated Id. The returned
            // object carries only Id, RootId, the two flags and No, not item, quantity or packing
            // type.
            LabelCollectData bindingParentLabel = new LabelCollectData();
            PackingLabelEx packingLabel = new PackingLabelEx();
            packingLabel.GenerateId();
            bindingParentLabel.RootId = packingLabel.RootId = packingLabel.Id;
            bindingParentLabel.IsScrapped = packingLabel.IsScrapped = false;
            bindingParentLabel.IsSequence = packingLabel.IsSequence = false;
            bindingParentLabel.Id = packingLabel.Id;
            // The first bound label is the template for the rule lookup and for the source fields
            // copied below.
            var bindingLabel = bindingLabelDic.Values.FirstOrDefault();
            // Only an explicit false takes the number from the package rule; true or null always
            // take a mixed-item number and replace any number passed in.
            if (IsMixItemPacking == false)
            {
                List<ItemPackageRuleDtlData> itemPackageRuleDetails = null;
                if (bindingLabel.ItemPackageRuleId != null)
                {
                    ruleDetailDic.TryGetValue((double)bindingLabel.ItemPackageRuleId, out itemPackageRuleDetails);
                }

                if (itemPackageRuleDetails != null && itemPackageRuleDetails.Any())
                {
                    var ruledetail = itemPackageRuleDetails.FirstOrDefault(f => f.PackageUnitId == bindingLabel.PackingTypeId);
                    // Here the parent level is the next higher Index, ordered by Index, unlike
                    // GetParentItemPackageRuleDetail, which orders by Qty.
                    var parentRuledetail = itemPackageRuleDetails.Where(f => f.Index > ruledetail.Index).OrderBy(f => f.Index).FirstOrDefault();
                    if (parentRuledetail == null)
                        throw new CYVIVO.Domain.Validation.ValidationException("物料包装规则明细未维护".L10N());
                    // A number supplied by the caller is kept; only an empty or "*" number is
                    // generated. If the label has no rule details, the number passed in is kept
                    // unchanged.
                    if (bindingParentNo.IsNullOrEmpty() || bindingParentNo == "*")
                        bindingParentNo = GetLabelNo(parentRuledetail);
                }
            }
            else
            {
                   bindingParentNo = GetMixItemRuleNo();
            }

            // Written back through the ref parameter, so BindingPackingLabels keys LabelTreeDic by
            // the number actually used.
            bindingParentLabel.No = packingLabel.No = bindingParentNo;
            packingLabel.AsnNo = bindingLabel.AsnNo;
            packingLabel.SourceData = bindingLabel.SourceData;
            packingLabel.CustomerId = bindingLabel.CustomerId;
            packingLabel.OrderNo = bindingLabel.OrderNo;
            packingLabel.SourceId = bindingLabel.SourceId;
            packingLabel.SourceType = "PDA包装绑定";
            packingLabel.GenerateDate = DateTime.Now;
            packingLabel.PurchaseQty = bindingLabel.PurchaseQty;
            packingLabel.PurchaseUnit = bindingLabel.PurchaseUnit;
            packingLabel.SupplierId = bindingLabel.SupplierId;




            // The parent is saved at once as BindingCreated, before any child is updated.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(new EntityList<PackingLabelEx> { packingLabel }, OperateType.BindingCreated, null);
            return bindingParentLabel;
        }
        /// <summary>
        /// 更新包装条码并记录日志
        /// </summary>
        /// <param name="labelIds">需要更新的包装条码的Id</param>
        /// <param name="updateAction">更新内容</param>
        /// <param name="operateType">操作类型</param>
        /// <param name="changeDesc">变更说明</param>
        private void UpdatePackingLabels(List<double> labelIds, Action<IEntityUpdate<PackingLabelEx>> updateAction, OperateType operateType, string changeDesc = null)
        {
            // The log is written only when the DAO reports more than zero updated rows.
            var result = packingLabelExDao.UpdatePackingLabels(labelIds, updateAction);
            if (result > 0)
            {
                packingLabelLogService.InsertPackingLabelLogs(labelIds, operateType, changeDesc);
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="bindingNos"></param>
        public virtual void LoadData(List<string> bindingNos, string bindingToParentNo)
        {
            LabelCollectData parentLabel;
            // The tree is loaded once; a LabelTreeDic set by the caller beforehand is used as it
            // is and must contain every number being bound.
            if (LabelTreeDic == null)
            {
                // Union adds the parent number, so the parent's tree is loaded together with the
                // bound labels.
                var nos = bindingNos.Union(new List<string> { bindingToParentNo }).ToList();
                // Keyed by No, so two loaded labels with the same No make ToDictionary throw.
                LabelTreeDic = packingLabelExDao.GetPackingLabelDatasTree(nos).ToDictionary(p => p.No);
            }

            bindingNos.ForEach(p =>
            {
                LabelCollectData labelCollectData;
                LabelTreeDic.TryGetValue(p, out labelCollectData);
                if (labelCollectData == null)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("条码[{0}]不存在".L10nFormat(p));
                }
                // Add throws if the number is already in bindingLabelDic.
                bindingLabelDic.Add(p, labelCollectData);
            });

            LabelTreeDic.TryGetValue(bindingToParentNo, out parentLabel);
            if (parentLabel != null)
            {
                // The parent's whole tree is every loaded label sharing its RootId. When the
                // parent is not found, this stays empty and later steps treat the parent as new.
                bingdingToParentLabelDic = LabelTreeDic.Values.Where(p => p.RootId == parentLabel.RootId).ToDictionary(p => p.No);               
            }

            var packageController = AppRuntime.Service.Resolve<CYVIVO.Packages.PackageController>();
            // Rule details are loaded for every rule id in the tree, not only those of the bound
            // labels, and grouped by rule id for lookups.
            var itemPackageRuleIds = LabelTreeDic.Values.Where(p => p.ItemPackageRuleId > 0).Select(p => p.ItemPackageRuleId.Value).Distinct().ToList();
            ruleDetailDic = packageController.GetItemPackageRuleDtlDatas(itemPackageRuleIds).GroupBy(p => p.ItemPackageRuleId).ToDictionary(p => p.Key, p => p.ToList());
        }

        /// <summary>
        /// 取消包装关系
        /// </summary>
        private void UnBindingPackageLabels()
        {
            if (IsAutoUnPack)
            {
                // Takes the bound labels' own numbers, not their parents', for each label that
                // currently has a parent; these go to UnBindingLabelHandle.
                var packageNos = bindingLabelDic.Values.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.No).Distinct().ToList();
                if (!packageNos.Any())
                {
                    return;
                }

                UnBindingLabelHandle unBindingLabelHandle = new UnBindingLabelHandle();
                // Shares the same LabelTreeDic, so the unbind acts on the same in-memory label
                // objects that the later steps read.
                unBindingLabelHandle.LabelTreeDic = this.LabelTreeDic;
                unBindingLabelHandle.Execute(packageNos);

                //把修改的数据更新回来
                bingdingToParentLabelDic.ForEach(p =>
                {
                    // Replaces the entry with the same number in LabelTreeDic.
                    LabelTreeDic[p.Key] = p.Value;
                });
            }
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        /// <param name="bindingNos"></param>
        /// <param name="bindingParentNo"></param>
        private void ValidateData(List<string> bindingNos, string bindingParentNo)
        {
            LabelCollectData bindingParentLabel;
            #region 校验条码是否存在已绑定

            var datas = bindingLabelDic.Values;
            //绑定条码不能有上级条码
            if (!IsAutoUnPack && datas.Any(p => p.PackageNo.IsNotEmpty()))
            {
                // Lists every offending number in one message, not only the first.
                var labels = datas.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.No).ToList();
                throw new CYVIVO.Domain.Validation.ValidationException("条码[{0}]已经有上级条码不能进行绑定".L10nFormat(string.Join(",", labels)));
            }

            if (datas.Any(p => p.IsScrapped))
            {
                var labels = datas.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                throw new CYVIVO.Domain.Validation.ValidationException("条码[{0}]已报废".L10nFormat(string.Join(",", labels)));
            }

            #endregion

            // The parent is looked up in its own tree dictionary; null here means
            // BindingPackingLabels will create it.
            bingdingToParentLabelDic.TryGetValue(bindingParentNo, out bindingParentLabel);
            var nos = new List<string>();
            nos.AddRange(bindingNos);

            // The numbers checked against piles are the bound labels plus the parent, or a label
            // from the parent's tree when the parent itself already has a parent.
            if (bindingParentLabel == null)
            {
                nos.AddRange(new List<string> { bindingParentNo });
            }
            else
            {
                if (bindingParentLabel.PackageNo.IsNotEmpty())
                {
                    var upperParnetLabel = bingdingToParentLabelDic.Values.FirstOrDefault(p => p.RootId == bindingParentLabel.RootId);
                    nos.AddRange(new List<string> { upperParnetLabel.No });
                }
                else
                {
                    nos.AddRange(new List<string> { bindingParentNo });
                }
            }

            if (nos.Any())
            {
                //验证捆里有没有数据
                AppRuntime.Service.Resolve<PileController>().ValidatePileDtlSns(nos);
            }

            //获取库存信息
            ItemExtController itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            // Roots and items come from the whole loaded tree, so they cover the parent's tree and
            // everything under the bound labels.
            var rootIds = LabelTreeDic.Values.Select(p => p.RootId).Distinct().ToList();
            // Only items with an id above 0 count toward the distinct item ids.
            var itemIds = LabelTreeDic.Values.Where(p => p.ItemId > 0).Select(p => (double)p.ItemId).Distinct().ToList();
            var itemStockDatas = itemExtController.GetItemStockData(itemIds, null);

            //校验混物料的条码包装是否允许包装
            if (IsMixItemPacking == false)
            {
                // When mixing is false, more than one distinct item anywhere in the tree is
                // rejected.
                if (itemIds.Count > 1)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("不允许混物料包装".L10N());
                }
            }

            //校验序列号与非序列号是否混用
            if (itemStockDatas.Select(p => p.SerialModel).Distinct().Count() > 1)
            {
                // Raised when the stock rows carry more than one distinct SerialModel.
                throw new CYVIVO.Domain.Validation.ValidationException("非序列号和序列号不能混放!".L10N());
            }
            // Quantity and level checks need an existing parent; a new parent is built from the
            // bound labels, so there is nothing to compare.
            if (bindingParentLabel != null)
            {
                ValidatBindingLabels(bindingParentNo, bindingParentLabel);

            }
            // Runs last and also fills labelSnDic, which BindingPackingLabels hands to
            // UpdatePackMix.
            ValidationLabelSns(rootIds, itemStockDatas);
        }

        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="bindingNos"></param>
        /// <param name="bindingParentNo"></param>
        /// <returns></returns>
        private LabelCollectData BindingPackingLabels(List<string> bindingNos, string bindingParentNo)
        {
           

            LabelCollectData bindingParentLabel;
            // A parent missing from its tree dictionary is created below.
            bingdingToParentLabelDic.TryGetValue(bindingParentNo, out bindingParentLabel);


            //创建父级打包标签
            if (bindingParentLabel == null)
            {
                bindingParentLabel = CreateParentLabel(ref bindingParentNo);
                // Added under the possibly generated number, so UpdatePackMix can find the parent
                // in LabelTreeDic.
                LabelTreeDic.Add(bindingParentNo, bindingParentLabel);
            }
            //遍历每个条码，更新Roodid
            //记录所有绑定记录的原有的rootid,以后更新子table信息时需要使用
            //例如：更新包装标签序列号
            List<double> oldRootIds = new List<double>();
            // The in-memory labels are updated too, so the LabelTreeDic passed to UpdatePackMix
            // already shows the new hierarchy.
            bindingLabelDic.Values.ForEach(p =>
            {
                p.PackageNo = bindingParentNo;
                p.RootId = bindingParentLabel.RootId;
                // Collects each bound label's own Id, which the two updates below use.
                oldRootIds.Add(p.Id);
            });

            //更新包装条码"包装条码绑定父条码号"
            UpdatePackingLabels(oldRootIds, (query) => { query.Set(p => p.PackageNo, bindingParentLabel.No); }, OperateType.BindChanged);

            //更新包装的 rootid
            packingLabelExDao.UpdatePackingLabelByRootId(oldRootIds, bindingParentLabel.Id);


            //如果分配单据绑定到上级条件，需要把分配单据也更新到上级条码上
            //做法：先新增一份指派记录，然后把原来的删掉
            UpdateBindLabelAssign(bindingNos, bindingParentNo);

            //移动混物料条码的明细到上级
            AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(new List<string> { bindingParentNo }, LabelTreeDic, labelSnDic, ruleDetailDic, IsMixItemPacking, false);

            // Returns either the existing parent from the tree or the newly created one.
            return bindingParentLabel;
        }

        /// <summary>
        /// 绑定条码
        /// </summary>
        /// <param name="bindingNos">绑定条码:可一次绑定多个条码集合</param>
        /// <param name="bindingParentNo">绑定到上级条码</param>
        public LabelCollectData Execute(List<string> bindingNos, string bindingParentNo)
        {
            // A null list returns null before anything is loaded.
            if (bindingNos == null)
            {
                return null;
            }
            // Blank numbers are dropped and duplicates removed, so LoadData's Add never sees the
            // same number twice; a list of only blanks returns null.
            var bindings = bindingNos.Where(p => p.IsNotEmpty()).Distinct().ToList();
            if (!bindings.Any())
            {
                return null;
            }

            //加载数据
            LoadData(bindings, bindingParentNo);

            //自动解除包装关系
            UnBindingPackageLabels();

            //验证数据:非通用
            ValidateData(bindings, bindingParentNo);

            //绑定操作
            LabelCollectData bindingParentLabel = BindingPackingLabels(bindings, bindingParentNo);

            // The caller gets the parent label, whose No may have been generated during binding.
            return bindingParentLabel;
        }
    }
}
