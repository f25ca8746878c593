/*
 * Holds one product order's state during an assignment simulation: the order's own attributes, its
 * split process-tech items in AssignItemDatas, and the result of placing it at a factory. Start
 * and end times are not stored but worked out from the items each time they are read. The assigned
 * factory id, basis text, marking flag, error text and marking date have private setters, so they
 * change only through the Set and Clear methods, and several of these also clear each item.
 * Per-factory alternatives are kept in two steps: TakeNotesAssignFactorySuggest is called while a
 * factory is assigned, and SetAssignFactorySuggest later copies that factory's snapshot back into
 * the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.AdvancePlans;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.Data
{
    /// <summary>
    /// 适用于编排模拟中的运算，只针对订单信息
    /// </summary>
    [Serializable]
    public class AssignData : Cloneable
    {
        public AssignData()
        {
            // The three collections start empty rather than null, because the start and end time
            // properties, GetOffsetDay and the clear methods use them without null checks.
            AssignItemDatas = new List<AssignItemData>();
            OffsetDays = new Dictionary<double, int>();
            OriginalOrderIds = new List<double>();
        }

        /// <summary>
        /// 唯一Id
        /// </summary>
        public double ID { get; set; }
        /// <summary>
        /// 产品订单Id
        /// </summary>
        public double ProductOrderId { get; set; }
        /// <summary>
        /// 产品订单编号
        /// </summary>
        public string ProductOrderCode { get; set; }
        /// <summary>
        /// 销售单号
        /// </summary>
        public string SaleNo { get; set; }
        /// <summary>
        /// 订单机型
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 订单机型编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 机型Id
        /// </summary>
        public double? ModelId { get; set; }
        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId { get; set; }
        /// <summary>
        /// 客户名
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode { get; set; }
        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 状态
        /// 2020-01-03 改为档期状态，8种状态
        /// </summary>
        public int OrderState { get; set; }
        /// <summary>
        /// 投料日期
        /// </summary>
        public DateTime? RawMaterialDate { get; set; } 
        /// <summary>
        /// 要求交期
        /// </summary>
        public DateTime RequireDelivery { get; set; }
        /// <summary>
        /// 承诺交期
        /// </summary>
        public DateTime PromiseDelivery { get; set; }
        /// <summary>
        /// 订单优先级
        /// 0 - 6。0为最高级
        /// </summary>
        public int Priority { get; set; }
        public double? UseFactoryId { get; set; }
        public double? ProcessTechRouteId { get; set; }
        public string UseFactoryName { get; set; }
        public double? OldFactoryId { get; set; }
        public string OldFactoryName { get; set; }
        /// <summary>
        /// 父级订单主键
        /// </summary>
        public double? TopOrderId { get; set; }
        /// <summary>
        /// 父级订单号
        /// </summary>
        public string TopOrderCode { get; set; }
        /// <summary>
        /// 审核状态
        /// </summary>
        public ReviewStatus ReviewStatus { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        public ProductOrderType? OrderType { get; set; }
        /// <summary>
        /// 实际状态
        /// </summary>
        public RealStatus RealStatus { get; set; }
        /// <summary>
        /// 订单区域
        /// </summary>
        public string OrderArea { get; set; }
        /// <summary>
        /// 机型名称
        /// </summary>
        public string ProductModelName { get; set; }
        /// <summary>
        /// 相关单号 
        /// </summary>
        public string RelevantCode { get; set; }
        /// <summary>
        /// 数据来源
        /// </summary>
        public string DataSource { get; set; }
        /// <summary>
        /// 订单分组
        /// </summary>
        public string OrderGroup { get; set; }
        /// <summary>
        /// 排序分值 用于展示或独立组合拆分基数
        /// </summary>
        public decimal AssignSeq { get; set; }
        /// <summary>
        /// 拆分源订单Id组 - 用于移除产品产能
        /// </summary>
        public List<double> OriginalOrderIds { get; set; }
        /// <summary>
        /// 独立组合标识
        /// </summary>
        public bool IsTurnAround { get; set; }
        /// <summary>
        /// 原始排程是否忽略
        /// </summary>
        public bool IsIgnore { get; set; }
        /// <summary>
        /// 与首选不同工厂的相对偏移天数
        /// </summary>
        public Dictionary<double, int> OffsetDays { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string AssignBasis { get; private set; }
        /// <summary>
        /// 已排程标记
        /// </summary>
        public bool AssignMarking { get; private set; }
        /// <summary>
        /// 服务器说明
        /// </summary>
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// 定位日期(单日查询日期)
        /// </summary>
        public DateTime? AssignDate { get; private set; }
        /// <summary>
        /// 订单排程真实开始时间
        /// </summary>
        public DateTime? AssignStartTime { get { return AssignItemDatas.Min(x => x.AssignProcessTechStartTime); } }
        /// <summary>
        /// 订单排程真实最晚完成时间
        /// </summary>
        public DateTime? AssignEndTime
        {
            // LINQ Max with a nullable selector skips items whose end time is null and returns
            // null when the list is empty or every end is null; the start time property uses Min
            // the same way.
            get
            {
                DateTime? maxTime = AssignItemDatas.Max(x => x.AssignProcessTechEndTime);
                return maxTime;
            }
        }
        /// <summary>
        /// 排程工厂(排序后)
        /// </summary>
        public double? AssignFactoryId { get; private set; }
        public string AssignFactoryName { get; set; }
        /// <summary>
        /// 基于生产时长计算得出的平均拆分步数（连续相同瓶颈资源的工艺合并为1步计算）
        /// </summary>
        public decimal AverageProcessStep { get; set; }
        /// <summary>
        /// 不同瓶颈资源数量
        /// </summary>
        public int NonBottleneckCount { get; set; }

        /// <summary>
        /// 产品订单所属工艺订单
        /// </summary>
        public List<AssignItemData> AssignItemDatas { get; set; }

        /// <summary>
        /// A null or empty assignBasis leaves the earlier basis text in place, so the factory can
        /// be changed without losing the recorded reason.
        /// </summary>
        public void SetAssignFactory(double facilityId, string factoryName, string assignBasis = null)
        {
            AssignFactoryId = facilityId;
            AssignFactoryName = factoryName;
            if (!String.IsNullOrEmpty(assignBasis)) AssignBasis = assignBasis;
        }

        public void SetErrorMessage(string mes)
        {
            // Only the first error is kept: ErrorMessage is assigned nowhere else in this class,
            // so once it is set, later calls change nothing and clear nothing.
            if (String.IsNullOrEmpty(ErrorMessage))
            {
                // The basis, the marking and every item's assignment data are cleared before the
                // error is stored, so a failed order does not keep a partial placement.
                ClearAssignMessage();
                ErrorMessage = mes;
            }
        }

        /// <summary>
        /// Unlike ClearAssignItemMessage, this also blanks AssignBasis; it leaves ErrorMessage and
        /// the factory untouched.
        /// </summary>
        public void ClearAssignMessage()
        {
            AssignBasis = "";
            AssignMarking = false;
            AssignItemDatas.ForEach(x => x.ClearAssignMessage());
        }

        /// <summary>
        /// Clears only the factory; items, marking and basis are left as they were.
        /// </summary>
        public void ClearAssignFactory()
        {
            AssignFactoryId = null;
            AssignFactoryName = "";
        }

        /// <summary>
        /// 只清除产品订单单位负荷
        /// </summary>
        public void ClearAssignItemComputeMessage()
        {
            // Each item runs its ClearComputeMessage rather than ClearAssignMessage, so only the
            // computed load data is reset.
            AssignMarking = false;
            AssignItemDatas.ForEach(x => x.ClearComputeMessage());
        }

        /// <summary>
        /// 清除订单排程标记
        /// </summary>
        public void ClearAssignItemMessage()
        {
            AssignMarking = false;
            AssignItemDatas.ForEach(x => x.ClearAssignMessage());
        }

        public void SetAssignBasis(string mes)
        {
            AssignBasis = mes;
        }

        public void SetAssignMarking(bool marking)
        {
            AssignMarking = marking;
            // Each change of the marking, whether true or false, stamps AssignDate with the local
            // clock.
            AssignDate = DateTime.Now;
        }

        public int GetOffsetDay()
        {
            // Gives the offset for the current factory, or 0 when no factory is assigned or
            // OffsetDays has no entry for it. For example, with OffsetDays {5: 3}, factory 5 gives
            // 3 and factory 7 gives 0.
            if (AssignFactoryId != null && OffsetDays.ContainsKey(AssignFactoryId.Value)) return OffsetDays[AssignFactoryId.Value];
            return 0;
        }

        /// <summary>
        /// 记录订单所属拆分工艺针对某一工厂的建议交付时间和资源
        /// </summary>
        public void TakeNotesAssignFactorySuggest()
        {
            // Any exception is swallowed, so items handled before a failure keep their new
            // snapshot and the later ones get none.
            try
            {
                foreach (var item in AssignItemDatas)
                {
                    var mySuggest = new SuggestViewModel();
                    // With no assigned factory, FactoryId keeps the default of a new
                    // SuggestViewModel, and the snapshot is filed under that key.
                    if (AssignFactoryId != null) mySuggest.FactoryId = AssignFactoryId.Value;
                    mySuggest.SuggestValue = new SuggestValue();
                    if (item.AssignProcessTechStartTime != null) mySuggest.SuggestValue.SuggestStart = item.AssignProcessTechStartTime.Value;
                    if (item.AssignProcessTechEndTime != null) mySuggest.SuggestValue.SuggestEnd = item.AssignProcessTechEndTime.Value;
                    // A missing resource group is stored as 0, which SetAssignFactorySuggest
                    // treats as 'no resource group' when ResourceGroupList is also empty.
                    mySuggest.ResourceGroupId = item.ResourceGroupId ?? 0;
                    mySuggest.ResourceGroupName = item.ResourceGroupName;
                    mySuggest.LoadingDetails = item.LoadingDetails;
                    // The first snapshot for a factory wins; calling again for the same factory
                    // does not replace it.
                    if (!item.FactorySuggests.ContainsKey(mySuggest.FactoryId)) item.FactorySuggests.Add(mySuggest.FactoryId, mySuggest);
                }
            }
            catch { }
        }

        /// <summary>
        /// 设置订单所属拆分工艺的建议交付时间和资源
        /// </summary>
        /// <param name="factoryId"></param>
        public void SetAssignFactorySuggest(double factoryId)
        {
            // Items with no snapshot for factoryId are skipped and keep their current times and
            // resources. This method does not change AssignFactoryId.
            foreach (var item in AssignItemDatas)
            {
                if (item.FactorySuggests.ContainsKey(factoryId))
                {
                    var suggest = item.FactorySuggests[factoryId];
                    // A snapshot with no resource group id and no resource group list stops the
                    // restore. Items before it have already been restored and later ones are not,
                    // the marking stays false and the error names the item's process tech.
                    if (suggest.ResourceGroupId == 0 && suggest.ResourceGroupList.IsNullOrEmpty())
                    {
                        AssignMarking = false;
                        SetErrorMessage(item.ProcessTechName + "没有找到资源组"); return;
                    }
                    item.SetSuggestValue(suggest.SuggestValue.SuggestStart, suggest.SuggestValue.SuggestEnd);
                    item.ResourceGroupId = suggest.ResourceGroupId;
                    item.ResourceGroupName = suggest.ResourceGroupName;
                    item.LoadingDetails = suggest.LoadingDetails;
                }
            }
            // Reached only when no snapshot was missing its resource group, including the case
            // where none of the items had a snapshot for this factory.
            AssignMarking = true;
        }
    }
}
