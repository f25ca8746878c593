/*
 * Manages label-reuse bills. It generates a bill number from a configured rule, queries bills and
 * their detail SN rows, validates a bill before it is saved, bulk-inserts detail rows for imported
 * SNs, and audits bills. During an audit, AduitPackLabelAdjusts loads the bills by id and checks
 * that each exists, is unaudited and has details. Then, inside one WMS transaction, it resolves
 * each item's default package rule and master-unit detail, passes the bill's distinct SNs to
 * ChangePackingLabelNo, and has CreatePackLabelData insert new PackingLabelEx rows with those SNs
 * before it marks the bill Finished and saves. PackingLabelAdjustCriteria holds the query filters,
 * and its Fetch calls back into GetPackLabelAdjustQueryDatas.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.Resources.Employees;
using CYVIVO.Data;
using System.Linq;
using CYVIVO.Domain;
using System.Data;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.WMS.Labels;
using CYVIVO.Packages;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 标签重用
    /// </summary>
    public class PackingLabelAdjustController : DomainController
    {
        /// <summary>
        /// 测试接口
        /// </summary>
        public virtual void TestInterface()
        {
            // Resolves the employee record for the current identity; its Code is sent as the
            // operator of the move request.
            var emp = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);

            var move = new MesMoveUpdateOnhandData
            {
                EmpCode = emp.Code,
                OpType = 3,
                WoId = 14,
                WoNo = "MO2106070005",
                LabelDatas = new List<MesLabelData>(),
                TargetStorageLocationId = 36449//仓库id
            };

            //变更仓库
            //找到要移送的标签及原始仓库id
            move.LabelDatas.Add(new MesLabelData
            {
                LabelNo = "M23020900000063",
                Qty = 1,
                StorageLocationId = 36352,//来源仓库
            });
            // Hands the fixed move request, with its single label line, to the ILotLpnOnhand
            // service, which updates on-hand data from it.
            AppRuntime.Service.Resolve<ILotLpnOnhand>().MesMoveUpdateOnhand(move);
        }
        /// <summary>
        /// 根据配置规则获取标签重用编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetPackLabelAdjustNo()
        {
            // Reads the number-rule config registered for PackingLabelAdjust. If the config or its
            // BacodeRule is missing, no number can be produced, so the method throws a validation
            // error instead of returning null.
            var moduleSegment = CYVIVO.Common.Configs.ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(),typeof(PackingLabelAdjust));
            if (moduleSegment == null || moduleSegment.BacodeRule == null) throw new ValidationException("未找到标签重用单号生成规则,请检查规则配置".L10N());
            // Asks the rule for exactly one segment; FirstOrDefault gives null if the generator
            // yields nothing.
            var billNoResult = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(moduleSegment.BacodeRule.Id, 1, null);
            return billNoResult.FirstOrDefault();
        }
        /// <summary>
        /// 根据ID集合获取标签重用单
        /// </summary>
        /// <param name="billIds">单据ID集合</param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelAdjust> GetPackingLabelAdjusts(List<double> billIds)
        {
            // SplitContains hands id sets to the lambda, and each set is queried with a Contains
            // filter, with view properties eager-loaded. A duplicate id still matches only one
            // stored bill, so the result can be shorter than billIds.
            return billIds.SplitContains((IEnumerable<double> ids) => this.Query<PackingLabelAdjust>().Where(p => ids.Contains(p.Id)).ToList(options: new EagerLoadOptions().LoadWithViewProperty()));
        }
        /// <summary>
        /// 标签重用单查询：按单号、物料、明细SN、创建人、创建日期（为空不限）
        /// </summary>
        public virtual EntityList<PackingLabelAdjust> GetPackLabelAdjustQueryDatas(PackingLabelAdjustCriteria criteria)
        {
            // A filter is added only when its criterion has a value, so an empty criteria object
            // returns every bill, newest id first, paged by PagingInfo.
            var query = this.Query<PackingLabelAdjust>();
            // The number is matched by substring, so "0005" finds any bill whose No contains those
            // digits.
            if (!string.IsNullOrEmpty(criteria.No)) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId.Value);
            // The SN filter is an exists test on the detail rows with an exact match, so a bill
            // appears once even if several of its rows carry that SN.
            if (!string.IsNullOrEmpty(criteria.Sn)) query.Exists<PackingLabelAdjustDetail>((p, d) => d.Where(x => x.PackingLabelAdjustId == p.Id && x.Sn == criteria.Sn));
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Either end of the date range may be unset on its own; both bounds are inclusive.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            return query.OrderByDescending(p => p.Id).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据ID获取标签重用明细集合
        /// </summary>
        /// <param name="labelAdjustId">单据ID</param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelAdjustDetail> GetPackLabelAdjustDetailList(double labelAdjustId)
        {
            // Returns the detail rows of one bill; an id with no rows gives an empty list.
            return this.Query<PackingLabelAdjustDetail>().Where(p => p.PackingLabelAdjustId == labelAdjustId).ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 保存时数据校验
        /// </summary>
        /// <param name="labelAdjust"></param>
        public virtual void PackLabelAdjustValidData(PackingLabelAdjust labelAdjust)
        {
            // The bill's Item must be loaded. When that item has extended properties enabled, the
            // bill must carry an extended-property value.
            if (labelAdjust.Item.EnableExtendProperty && !labelAdjust.ItemExtProp.IsNotEmpty())
                throw new ValidationException("物料:[{0}]启用了扩展属性时，物料扩展属性栏位不能为空".L10nFormat(labelAdjust.Item.Code));
            // Every detail row must share one ItemId, and an empty list passes. The rows are
            // compared only with each other, not with the header ItemId.
            if (labelAdjust.PackingLabelAdjustDetailList.Count > 0 && labelAdjust.PackingLabelAdjustDetailList.Select(p => p.ItemId).Distinct().Count() > 1)
            {
                throw new ValidationException("单号{0}的明细物料必须一致!".L10nFormat(labelAdjust.No));
            }
            //批次属性
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt01, labelAdjust.IsProductDate, "LotAtt01");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt02, labelAdjust.IsInvalidDate, "LotAtt02");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt04, labelAdjust.IsProductBatch, "LotAtt04");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt05, labelAdjust.IsBatchArr05, "LotAtt05");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt06, labelAdjust.IsBatchArr06, "LotAtt06");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt07, labelAdjust.IsBatchArr07, "LotAtt07");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt08, labelAdjust.IsBatchArr08, "LotAtt08");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt09, labelAdjust.IsBatchArr09, "LotAtt09");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt10, labelAdjust.IsBatchArr10, "LotAtt10");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt11, labelAdjust.IsBatchArr11, "LotAtt11");
            PackLabelAdjustValidateLotAtt(labelAdjust.LotAtt12, labelAdjust.IsBatchArr12, "LotAtt12");
        }
        /// <summary>
        /// 批次属性校验
        /// </summary>
        private void PackLabelAdjustValidateLotAtt(object attribute, InputType? inputType, string batchName)
        {
            // Only InputType.Must triggers the check; a null or other input type passes. The value
            // is tested through ToString, so a non-null object whose text is empty also counts as
            // missing.
            if (inputType == InputType.Must && (attribute == null || string.IsNullOrEmpty(attribute.ToString())))
            {
                throw new ValidationException("批次属性:[{0}]为必填项".L10nFormat(batchName));
            }
        }
        /// <summary>
        /// 导入SN标签
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="snList"></param>
        /// <param name="dicPackingLabel"></param>
        public virtual void AddnPackLabelAdjustDetail(double billId, List<string> snList, Dictionary<string, CYVIVO.Packages.ItemLabels.PackingLabel> dicPackingLabel)
        {
            var details = new EntityList<PackingLabelAdjustDetail>();
            snList.ForEach(p =>
            {
                // Every SN must be a key in dicPackingLabel, and its label must have an ItemId.
                // Otherwise the lookup throws KeyNotFoundException or the nullable .Value throws
                // InvalidOperationException, and this happens before any row is saved. A repeated
                // SN in snList gives a repeated row.
                details.Add(new PackingLabelAdjustDetail
                {
                    Sn = p,
                    ItemId = dicPackingLabel[p].ItemId.Value,
                    PackingLabelAdjustId = billId
                });
            });
            // All rows are inserted together in one batch call after the whole list is built.
            AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(details, true);
        }
        /// <summary>
        /// 标签重用单审核
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void AduitPackLabelAdjusts(List<double> billIds)
        {
            var billList = GetPackingLabelAdjusts(billIds);
            //判断是否存在不存在的单据
            if (billList.Count < billIds.Count)
            {
                throw new ValidationException("您想审核的单据不存在于系统！".L10N());
            }
            //判断待审核单据状态
            var auditedNoList = billList.Where(p => p.BillState != PackLabelAdjustState.Unauditted).Select(p => p.No).ToList();
            if (auditedNoList.Count > 0)
            {
                throw new ValidationException("单号为:{0}已经被审核！".L10nFormat(string.Join(",", auditedNoList)));
            }
            //判断是否存在无明细单据
            var noDetailNoList = billList.Where(p => p.PackingLabelAdjustDetailList.Count == 0).Select(p => p.No).ToList();
            if (noDetailNoList.Count > 0)
            {
                throw new ValidationException("单号为:{0}没有明细，不能审核！".L10nFormat(string.Join(",", noDetailNoList)));
            }
            //将原标签重用状态设置为忽略状态
            using (var transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Package rules and their master-unit details are fetched once for all distinct
                // header items and then matched to each bill in memory.
                var itemIdList = billList.Select(p => p.ItemId).Distinct().ToList();
                var itemPkgRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIdList);
                var itemPkgRuleIdList = itemPkgRules.Select(p => p.Id).Distinct().ToList();
                var itemPkgRuleDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(itemPkgRuleIdList);
                billList.ForEach(p =>
                {
                    // The rule is matched on the bill's header ItemId, and a missing rule aborts
                    // the audit of every bill in the batch.
                    var itemPkgRule = itemPkgRules.FirstOrDefault(q => q.ItemId == p.ItemId);
                    if (itemPkgRule == null) throw new ValidationException("物料:[{0}]未维护物料包装规则".L10nFormat(p.ItemCode));
                    // The lookup takes the first detail of the default rule that is flagged as
                    // master unit. Its PackageUnitId and Qty become the packing type and quantity
                    // of every new label for this item.
                    var itemPkgRuleDtl = itemPkgRuleDtls.FirstOrDefault(q => q.ItemPackageRuleId == itemPkgRule.Id && q.IsMasterUnit);
                    if (itemPkgRuleDtl == null) throw new ValidationException("物料:[{0}]未维护物料包装规则明细主单位".L10nFormat(p.ItemCode));

                    var snList = new List<string>();
                    // Duplicate SNs are dropped. Detail SNs A, A, B give snList [A, B], so two new
                    // labels are created.
                    snList.AddRange(p.PackingLabelAdjustDetailList.Select(t => t.Sn).Distinct().ToList());
                    // The existing labels for these SNs go through ChangePackingLabelNo first,
                    // before new labels reuse the same numbers.
                    AppRuntime.Service.Resolve<PackingLabelExController>().ChangePackingLabelNo(snList, true);
                    //生成新的标签数据
                    CreatePackLabelData(p, snList, itemPkgRule, itemPkgRuleDtl);
                    // The state change is only in memory here. RepositoryFactory.Save persists all
                    // bills after the loop, still inside the transaction.
                    p.BillState = PackLabelAdjustState.Finished;
                });
                RepositoryFactory.Save(billList);
                transaction.Complete();
            }
        }
        /// <summary>
        /// 生成新标签数据
        /// </summary>
        /// <param name="labelAdjust">标签变更单主档</param>
        /// <param name="snList">标签号列表</param>
        /// <param name="itemPkgRule">物品包装规则</param>
        /// <param name="itemPkgRuleDtl">物品包装规则明细</param>
        private void CreatePackLabelData(PackingLabelAdjust labelAdjust, List<string> snList, ItemPackageRule itemPkgRule, ItemPackageRuleDetail itemPkgRuleDtl)
        {
            var labels = new EntityList<PackingLabelEx>();
            //标签来源类型
            string sourceType = "标签变更物料".L10N();
            // Ids are reserved in one batch sized to the SN count, and the counter i walks them in
            // SN order. Each label therefore gets its own id, with RootId set to the same value.
            var idList = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snList.Count);
            int i = 0;
            snList.ForEach(sn =>
            {
                var id = idList[i++];
                // Header lot attributes map onto the label: LotAtt01 to ProductionDate, LotAtt02
                // to InvalidDate, LotAtt03 to CollectTime, LotAtt04 to ProductBatch, and the rest
                // by name. A master-unit detail with Qty 10 gives every new label Qty 10.
                labels.Add(new PackingLabelEx
                {
                    Id = id,
                    RootId = id,
                    No = sn,
                    ProductionDate = labelAdjust.LotAtt01,
                    InvalidDate = labelAdjust.LotAtt02,
                    ProductBatch = labelAdjust.LotAtt04,
                    CollectTime = labelAdjust.LotAtt03,
                    LotAtt05 = labelAdjust.LotAtt05,
                    LotAtt06 = labelAdjust.LotAtt06,
                    LotAtt07 = labelAdjust.LotAtt07,
                    LotAtt08 = labelAdjust.LotAtt08,
                    LotAtt09 = labelAdjust.LotAtt09,
                    LotAtt10 = labelAdjust.LotAtt10,
                    LotAtt11 = labelAdjust.LotAtt11,
                    LotAtt12 = labelAdjust.LotAtt12,
                    GenerateDate = DateTime.Now,
                    IsPrinted = false,
                    PrintTimes = 0,
                    IsScrapped = false,
                    PrintDate = null,
                    SourceType = sourceType,
                    ItemId = labelAdjust.ItemId,
                    ItemPackageRuleId = itemPkgRule.Id,
                    PackingTypeId = itemPkgRuleDtl.PackageUnitId,
                    Qty = itemPkgRuleDtl.Qty,
                    ItemExtProp = labelAdjust.ItemExtProp,
                    ItemExtPropName = labelAdjust.ItemExtPropName
                });
            });
            // All new labels are inserted in one call marked OperateType.Created.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(labels, OperateType.Created, null);
        }
    }

    /// <summary>
    /// 标签重用单查询实体
    /// </summary>
    [Serializable]
    [LabelAttribute("标签重用查询实体")]
    [QueryEntity]
    public class PackingLabelAdjustCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// 单号
        /// </summary>
        [LabelAttribute("单号")]
        public static readonly Property<string> NoProperty = P<PackingLabelAdjustCriteria>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            // An empty or null No means no number filter is applied.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingLabelAdjustCriteria>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ItemId
        {
            // ItemId is nullable so that an unset value means no item filter.
            get { return GetRefNullableId<double>(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PackingLabelAdjustCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 序列号
        /// </summary>
        [LabelAttribute("序列号")]
        public static readonly Property<string> SnProperty = P<PackingLabelAdjustCriteria>.Register(e => e.Sn);
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn
        {
            // Sn is matched exactly against detail rows, unlike No, which matches by substring.
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        [LabelAttribute("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<PackingLabelAdjustCriteria>.RegisterRefId(e => e.CreateById);
        /// <summary>
        /// 创建人
        /// </summary>
        public double? CreateById
        {
            // A null CreateById leaves the creator unfiltered.
            get { return GetRefNullableId<double>(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<PackingLabelAdjustCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        /// <summary>
        /// 创建人
        /// </summary>
        public Employee CreateBy
        {
            get { return GetRefEntity<Employee>(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        [LabelAttribute("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<PackingLabelAdjustCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate
        {
            // CreateDate may be null, or it may have only one bound set; the query checks each
            // bound on its own.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // Delegates to the controller, so filtering, ordering and paging all happen in
            // GetPackLabelAdjustQueryDatas.
            return AppRuntime.Service.Resolve<PackingLabelAdjustController>().GetPackLabelAdjustQueryDatas(this);
        }
    }
}
