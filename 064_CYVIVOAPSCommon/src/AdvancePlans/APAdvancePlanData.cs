/*
 * Holds the per-order, per-process data used to plan and load production. APLoadingData carries
 * one process step of a work order: its suggested and scheduled dates, its resource group, its
 * day-by-day loading lists, and a change flag that the Mark methods move between Insert, Modified,
 * UnChanged and Delete. IDs come from one static counter shared by all instances. ResetID sets it
 * back to 1, and each GenerateID call takes the next value. Derived properties choose which dates
 * to work with: scheduled Start/End win over suggested process dates, and EarliestStartDate is the
 * later of material readiness and key-part completion. APLoadingDetail, CapacityDetail and
 * LoadingDetail are day-level load and capacity records; the last two extend PillarItemDetail and
 * fix its DetailType in their constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.BinarySorts;
using System.Xml.Serialization;
using CYVIVO.APS.Common.AdvancePlans.Enums;

namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// One process-order line to be loaded; the two relation dictionaries link it to other loading
    /// entries, grouped by ProductRelation.
    /// </summary>
    [Serializable]
    public class APLoadingData : Cloneable
    {
        /// <summary>
        /// Shared by every instance in the process, so IDs are unique only between ResetID calls;
        /// kept as a double because ID is a double.
        /// </summary>
        private static double _INDEX = 1;
        public static void ResetID()
        {
            // Call before building a new batch so that the next GenerateID hands out 1 again.
            _INDEX = 1;
        }
        /// <summary>
        /// New objects start as Insert, so save logic treats them as new rows until MarkSaved runs.
        /// ResourceGroupId starts at -1 rather than null. PlanTaskSubResList starts empty so
        /// callers can add to it directly, while InitLoadingDetail and LoadingDetails stay null
        /// until assigned.
        /// </summary>
        public APLoadingData()
        {
            this.ResourceGroupId = -1;
            this.OperateType = DBOperateType.Insert;
            IsImport = false;
            PlanTaskSubResList = new List<PlanTaskSubResData>();
        }
        /// <summary>
        /// 生成ID
        /// </summary>
        public void GenerateID()
        {
            // Post-increment: right after ResetID this assigns 1 and leaves the counter at 2, so
            // the next object gets 2.
            ID = _INDEX++;
        }
        /// <summary>
        /// 工单ID
        /// </summary>
        public double ID { get; set; }
        /// <summary>
        /// 工单ID
        /// </summary>
        public double ProductOrderId { get; set; }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string ProductOrderCode { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string SaleNo { get; set; }
        /// <summary>
        /// 产品ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 型号ID
        /// </summary>
        public double? ModelId { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public double? CustomerId { get; set; }
        /// <summary>
        /// 订单数量/工单数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 生管确认状态
        /// </summary>
        public int OrderState { get; set; }
        /// <summary>
        /// 要求制令开始日期
        /// </summary>
        public DateTime? SuggestStart { get; set; }
        /// <summary>
        /// 要求制令结束日期
        /// </summary>
        public DateTime? SuggestEnd { get; set; }
        /// <summary>
        /// 齐备日期
        /// </summary>
        public DateTime? RawMaterialDate { get; set; }
        /// <summary>
        /// 交期要求日期
        /// </summary>
        public DateTime RequireDelivery { get; set; }
        /// <summary>
        /// 交期承诺日期
        /// </summary>
        public DateTime PromiseDelivery { get; set; }
        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }
        /// <summary>
        /// 工单派工依据
        /// </summary>
        public string AssignBasis { get; set; }
        /// <summary>
        /// 顶层工单ID
        /// </summary>
        public double? TopOrderId { get; set; }
        /// <summary>
        /// 顶层工单编号
        /// </summary>
        public string TopOrderCode { get; set; }
        /// <summary>
        /// 工厂ID
        /// </summary>
        public double FacotryId { get; set; }
        /// <summary>
        /// 预约入库工厂ID
        /// </summary>
        public double AppointFactoryId { get; set; }
        /// <summary>
        /// 预约入库日期
        /// </summary>
        public DateTime? ArrivalDate { get; set; }
        /// <summary>
        /// 审核状态
        /// </summary>
        public ReviewStatus ReviewStatus { get; set; }
        /// <summary>
        /// 订单类别
        /// </summary>
        public ProductOrderType? OrderType { get; set; }  // 订单类别
        /// <summary>
        /// 工单进度
        /// </summary>
        public RealStatus RealStatus { get; set; }
        /// <summary>
        /// 是否Locked
        /// </summary>
        public bool IsLocked { get; set; }
        /// <summary>
        /// 订单群组ID
        /// </summary>
        public string OrderGroup { get; set; }
        /// <summary>
        /// 间隔天数
        /// </summary>
        public decimal? IntervalDays { get; set; }  // 间隔天数
        /// <summary>
        /// 工艺流程工单ID
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        /// <summary>
        /// 工艺流程工单产品ID
        /// </summary>
        public double? ProcessItemId { get; set; }
        /// <summary>
        /// 工艺流程工单型号ID
        /// </summary>
        public double? ProcessModelId { get; set; }
        /// <summary>
        /// 工艺线程ID
        /// </summary>
        public double ProcessTechTypeId { get; set; }
        /// <summary>
        /// 工艺流程ID
        /// </summary>
        public double ProcessTechId { get; set; }
        /// <summary>
        /// 工艺流程工单编号
        /// </summary>
        public string ProcessTechOrderCode { get; set; }
        /// <summary>
        /// 待排产数量
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 资源组ID
        /// </summary>
        public double? ResourceGroupId { get; set; }
        /// <summary>
        /// 工序生管确认状态
        /// </summary>
        public int ProcessOrderState { get; set; }
        /// <summary>
        /// 工序制令开始日期
        /// </summary>
        public DateTime? ProcessSuggestStart { get; set; }
        /// <summary>
        /// 工序制令结束日期
        /// </summary>
        public DateTime? ProcessSuggestEnd { get; set; }
        /// <summary>
        /// 工序齐备日期
        /// </summary>
        public DateTime? ProcessRawMaterialDate { get; set; }
        /// <summary>
        /// 关键件完成日期
        /// </summary>
        public DateTime? CruxCompleteDate { get; set; } //关键件完成日期
        /// <summary>
        /// 下道工序工单ID
        /// </summary>
        public double? NextProcessTechOrderId { get; set; }
        /// <summary>
        /// 产品关系
        /// </summary>
        public ProductRelation? ProductRelation { get; set; }
        /// <summary>
        /// 是否瓶颈工序
        /// </summary>
        public bool IsBottleneck { get; set; }
        /// <summary>
        /// 插单入批
        /// </summary>
        public bool IsImport { get; set; }
        /// <summary>
        /// 开工时间
        /// </summary>
        public DateTime? Start { get; set; }
        /// <summary>
        /// 完工时间
        /// </summary>
        public DateTime? End { get; set; }
        /// <summary>
        /// 节点号
        /// </summary>
        public int NodeNumber { get; set; }
        /// <summary>
        /// 是否排入
        /// </summary>
        public bool IsScheduling { get; set; }
        /// <summary>
        /// 排产资源ID
        /// </summary>
        public double? ResID { get; set; }
        /// <summary>
        /// 排产SAM
        /// </summary>
        public double SAM { get; set; }
        /// <summary>
        /// 平均日产
        /// </summary>
        public decimal AverageProcessStep { get; set; }
        /// <summary>
        /// 派工效率
        /// </summary>
        public decimal ProcessStepHour { get; set; }
        /// <summary>
        /// 变化类型
        /// </summary>
        public string ChangeType { get; set; }
        
        /// <summary>
        /// 数据对象操作标志
        /// </summary>
        public DBOperateType OperateType { get; private set; }

        /// <summary>
        /// With isForce the state becomes Modified whatever it was, even Insert or Delete. Without
        /// it, only UnChanged moves to Modified. An Insert object stays Insert so it is still
        /// written as a new row, and Delete stays Delete.
        /// </summary>
        public void MarkChanged(bool isForce = false)
        {
            if (isForce)
            {
                this.OperateType = DBOperateType.Modified;
                return;
            }
            switch (this.OperateType)
            {
                case DBOperateType.UnChanged:
                    this.OperateType = DBOperateType.Modified;
                    break;
            }
        }

        /// <summary>
        /// Called after persisting; every state, Delete included, returns to UnChanged.
        /// </summary>
        public void MarkSaved()
        {
            if (this.OperateType != DBOperateType.UnChanged)
                this.OperateType = DBOperateType.UnChanged;
        }

        /// <summary>
        /// Any state, including a never-saved Insert, becomes Delete.
        /// </summary>
        public void MarkDeleted()
        {
            if (this.OperateType != DBOperateType.Delete)
                this.OperateType = DBOperateType.Delete;
        }

        /// <summary>
        /// The process-level model wins when set; otherwise the order's ModelId is used, and -1
        /// when both are null. Example: ProcessModelId null, ModelId 7 → 7.
        /// </summary>
        public double productModelId
        {
            get
            {
                if (this.ProcessModelId.HasValue && this.ProcessModelId.HasValue)
                    return this.ProcessModelId.Value;

                return this.ModelId == null ? -1 : this.ModelId.Value;
            }
        }

        /// <summary>
        /// Earliest Date among the capacity details; null when the list is null or empty, so
        /// callers must handle a missing start.
        /// </summary>
        public DateTime? InitDetailCalStartDate
        {
            get
            {
                if (InitLoadingDetail != null && InitLoadingDetail.Count > 0)
                {
                    return InitLoadingDetail.Min(x => x.Date);
                }

                return null;
            }
        }

        /// <summary>
        /// Latest Date among the same details, with the same null result for a missing or empty
        /// list.
        /// </summary>
        public DateTime? InitDetailCalEndDate
        {
            get
            {
                if (InitLoadingDetail != null && InitLoadingDetail.Count > 0)
                {
                    return InitLoadingDetail.Max(x => x.Date);
                }

                return null;
            }
        }

        /// <summary>
        /// 日历计算开工
        /// </summary>
        public DateTime? CalStartDate {
            // The scheduled Start is used only when the entry was scheduled and Start is set;
            // otherwise the suggested process start is returned, which may itself be null.
            get
            {
                if (IsScheduling && Start.HasValue)
                    return Start;
               else return ProcessSuggestStart;
            }
        }
        /// <summary>
        /// 日历计算完工
        /// </summary>
        public DateTime? CalEndDate
        {
            // Mirrors CalStartDate: the scheduled End is used if scheduled and set, otherwise
            // ProcessSuggestEnd.
            get
            {
                if (IsScheduling && End.HasValue)
                    return End;
                else return ProcessSuggestEnd;
            }
        }

        /// <summary>
        /// 最早的开工日期
        /// </summary>
        public DateTime? EarliestStartDate
        {
            get
            {
                // Returns the later of the two readiness dates, or whichever one is set, or null
                // when neither is. Example: material ready on the 3rd, key part on the 5th → the
                // 5th. On equal dates the else branch returns CruxCompleteDate, which is the same
                // value.
                if (ProcessRawMaterialDate != null
                        && CruxCompleteDate != null)
                {

                    if (ProcessRawMaterialDate > CruxCompleteDate)
                        return ProcessRawMaterialDate;
                    else return CruxCompleteDate;
                }
                else if (ProcessRawMaterialDate != null)
                    return ProcessRawMaterialDate;
                else if (CruxCompleteDate != null)
                    return CruxCompleteDate;
                else return null;
            }

        }
        /// <summary>
        /// 序列容量资源各天工作时间
        /// </summary>
        public List<PillarItemDetail> InitLoadingDetail { get; set; }
        /// <summary>
        /// 序列每天负荷
        /// </summary>
        public List<APLoadingDetail> LoadingDetails { get; set; }
        /// <summary>
        /// 排产工序工艺要求子资源
        /// </summary>
        public List<PlanTaskSubResData> PlanTaskSubResList { get; set; }
        
        /// <summary>
        /// Getter-only and created with each instance, so the dictionary object is never replaced;
        /// callers fill it with lists of linked entries keyed by ProductRelation.
        /// </summary>
        public Dictionary<ProductRelation, List<APLoadingData>> PrepositionRelationOrders { get; } = new Dictionary<Schedulings.ProductRelation, List<APLoadingData>>();

        /// <summary>
        /// Same shape as PrepositionRelationOrders, kept separately for the opposite direction of
        /// the relation.
        /// </summary>
        public Dictionary<ProductRelation, List<APLoadingData>> PostpositionRelationOrders { get; } = new Dictionary<Schedulings.ProductRelation, List<APLoadingData>>();
    }

    /// <summary>
    /// 工单工序产能各时间点负荷
    /// </summary>
    [Serializable]
    public class APLoadingDetail
    {
        /// <summary>
        /// 工艺流程工单ID
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        /// <summary>
        /// 资源组ID
        /// </summary>
        public double ResourceGroupId { get; set; }
        /// <summary>
        /// 子资源ID
        /// </summary>
        public double SubResourceId { get; set; }
        /// <summary>
        /// 负荷天
        /// </summary>
        public DateTime LoadingDate { get; set; }
        /// <summary>
        /// 负荷值
        /// </summary>
        public decimal LoadingValue { get; set; }
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal PlanAmount { get; set; }
    }

    /// <summary>
    /// 工作中心SG-各日产能时间
    /// </summary>
    [Serializable]
    public class CapacityDetail : PillarItemDetail
    {
        public CapacityDetail() : base()
        {
            // Marks the detail as normal capacity; Availability starts at 1 unless a caller sets
            // it.
            this.DetailType = PillarItemType.NormalCapacity;
            this.Availability = 1;
        }
        public double Availability { get; set; }
        /// <summary>
        /// 产能计算结果
        /// </summary>
        public double AvailabilityResult { get; set; }
        /// <summary>
        /// 时间戳类型
        /// </summary>
        public TimestampType timestampType { get; set; }
    }

    /// <summary>
    /// Day-level order load placed on the pillar; the constructor tags it as PoLoading so it can be
    /// told apart from capacity details sharing the base type.
    /// </summary>
    [Serializable]
    public class LoadingDetail : PillarItemDetail
    { 
        public LoadingDetail() : base()
        {
            this.DetailType = PillarItemType.PoLoading;
        }

        /// <summary>
        /// 订单审核状态
        /// </summary>
        public bool IsAuditing { get; set; }
        /// <summary>
        /// 是否追加
        /// </summary>
        public bool IsFirmOrder { get; set; }
        /// <summary>
        /// 工单ID
        /// </summary>
        public double POID { get; set; }
        /// <summary>
        /// 工序工单ID
        /// </summary>
        public double ProcessTechOrdID { get; set; }
        public bool IsPlan { get; set; }
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 工单负荷
        /// </summary>
        public decimal LoadingAmount { get; set; }
        /// <summary>
        /// 存在任务负荷
        /// </summary>
        public bool IsLocked { get; set; }
    }
}
