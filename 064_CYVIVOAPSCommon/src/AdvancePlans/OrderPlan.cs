/*
 * Models one plan line of an order schedule, at product or process level, plus a class that
 * carries optional query filters. OrderPlan holds identity, product, customer, factory and
 * resource-group data, and derives display values from it: the factory-or-workshop name and the
 * order-state label both switch on OrderPlanType. Its effective start and end dates prefer actual
 * dates while the plan is scheduling. Two dictionaries keyed by ProductRelation link each plan to
 * plans before and after it. OperateType records what a database save must do: it starts as Insert
 * and moves through MarkChanged, MarkSaved, MarkDeleted and SetOperateType. ReadOnly combines the
 * lock, scheduling and review flags, and EarliestStartDate picks the later of the material and
 * bottleneck dates.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Utils;

namespace CYVIVO.APS.Common.AdvancePlans
{
    [Serializable]
    public class OrderPlan : Cloneable
    {
        /// <summary>
        /// Both relation dictionaries are get-only and created with the object, so they are never
        /// null. Callers add entries to them rather than replace them.
        /// </summary>
        public Dictionary<ProductRelation, List<OrderPlan>> PreOrderPlans { get; } =
            new Dictionary<ProductRelation, List<OrderPlan>>();

        /// <summary>
        /// Mirrors PreOrderPlans for following plans. Nothing in this class keeps the two sides in
        /// step, so linking A before B means updating A's post list and B's pre list separately.
        /// </summary>
        public Dictionary<ProductRelation, List<OrderPlan>> PostOrderPlans { get; } =
            new Dictionary<ProductRelation, List<OrderPlan>>();

        public OrderPlan()
        {
            // A freshly built plan is marked Insert. It stays Insert through non-forced
            // MarkChanged calls until MarkSaved or SetOperateType changes it.
            OperateType = DBOperateType.Insert;
        }

        // 装载数据ID
        public string LoadingDataId { get; set; }

        // 装入的ID
        public string ID { get; set; }

        // 装入的上级ID
        public string ParentID { get; set; }

        // 生产订单ID
        public double OrderId { get; set; }

        // 工艺订单ID
        public double ProductOrderId { get; set; }

        // 订单计划类型
        public OrderPlanType OrderPlanType { get; set; }

        // 订单编号
        public string Code { get; set; }

        // 产品ID
        public double ItemId { get; set; }

        // 产品编码
        public string ItemCode { get; set; }

        // 产品名称
        public string ItemName { get; set; }

        // 产品型号ID
        public double? ProductModelId { get; set; }

        // 产品型号
        public string ProductModel { get; set; }

        // 客户ID
        public double CustomerId { get; set; }

        // 客户名称
        public string CustomerName { get; set; }

        // 数量
        public decimal Qty { get; set; }

        /// <summary>
        /// 工艺流程类别ID
        /// </summary>
        public double ProcessTechId { get; set; }

        public int NodeNumber { get; set; }

        /// <summary>
        /// 工艺计划类别ID
        /// </summary>
        public double ProcessTechTypeId { get; set; }

        /// <summary>
        /// 工艺计划类别
        /// </summary>
        public string ProcessTechTypeName { get; set; }

        /// <summary>
        /// 工厂ID
        /// </summary>
        public double FacotryId { get; set; }

        public string FacotryName { get; set; }

        public double AppointFactoryId { get; set; }

        /// <summary>
        /// 到达日期
        /// </summary>
        public DateTime? ArrivalDate { get; set; }

        /// <summary>
        /// 工作中心ID
        /// </summary>
        public double ResourceGroupId { get; set; }

        /// <summary>
        /// 工作中心ID集合
        /// </summary>
        public List<double> ResourceGroupList { get; set; }

        /// <summary>
        /// 工作中心名称
        /// </summary>
        public string ResourceGroupName { get; set; }



        /// <summary>
        /// 工厂车间名称
        /// </summary>
        public string FacotryWrokShopName
        {
            get
            {
                // Product plans show the factory name. Any other plan type shows the
                // resource-group name, which may be null if it was never set.
                if (OrderPlanType == OrderPlanType.Product)

                    return FacotryName;
                
                return ResourceGroupName;
            }
        }

        /// <summary>
        /// 产品订单状态
        /// </summary>
        public ProductOrderState ProductOrderState { get; set; }

        /// <summary>
        /// 工艺订单状态
        /// </summary>
        public ProcessTechOrderState ProcessTechOrderState { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public string OrderState
        {
            get
            {
                // Product plans show the label of ProductOrderState, and every other type shows
                // the label of ProcessTechOrderState. Only the state matching the plan's type
                // affects this text.
                if (OrderPlanType == OrderPlanType.Product)
                    return EnumViewModel.EnumToLabel(ProductOrderState);

                return EnumViewModel.EnumToLabel(ProcessTechOrderState);
            }
        }

        /// <summary>
        /// 建议开始时间
        /// </summary>
        public DateTime? SuggestStart { get; set; }

        /// <summary>
        /// 建议结束时间
        /// </summary>
        public DateTime? SuggestEnd { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 计划开工日期
        /// </summary>
        public DateTime? RawMaterialDate { get; set; }

        /// <summary>
        /// 计划完工日期
        /// </summary>
        public DateTime? CruxCompleteDate { get; set; }

        /// <summary>
        /// 要求交期
        /// </summary>
        public DateTime RequireDelivery { get; set; }

        /// <summary>
        /// 承诺交期
        /// </summary>
        public DateTime PromiseDelivery { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 排产依据
        /// </summary>
        public string AssignBasis { get; set; }

        /// <summary>
        /// 最顶层订单ID
        /// </summary>
        public double? TopOrderId { get; set; }
        /// <summary>
        /// 最顶层订单Code
        /// </summary>
        public string TopOrderCode { get; set; }

        public string SaleNo { get; set; }


        /// <summary>
        /// 下达状态
        /// </summary>
        public ReviewStatus ReviewStatus { get; set; }
        /// <summary>
        /// Text form of ReviewStatus. Reading returns its label, and writing maps text back to the
        /// enum.
        /// </summary>
        public string StrReviewStatus 
        {
            get{ return ReviewStatus.ToLabel(); }
            set
            {
                // Only text equal to the ReView label sets ReView. Any other text, including null,
                // sets UnReview, so this setter produces only these two statuses.
                if (ReviewStatus.ReView.ToLabel() == value)
                    ReviewStatus = ReviewStatus.ReView;
                else
                    ReviewStatus = ReviewStatus.UnReview;
            }
        }

        /// <summary>
        /// 实际状态
        /// </summary>
        public RealStatus RealStatus { get; set; }



        /// <summary>
        /// When true, CalStartDate and CalEndDate switch to actual dates, and ReadOnly returns
        /// true.
        /// </summary>
        public bool IsScheduling { get; set; }

        /// <summary>
        /// When true, ReadOnly returns true.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// The getter returns localized text through L10N, but the setter compares with the
        /// unlocalized literal. Only that exact literal sets IsLocked, and any other value,
        /// including null, clears it.
        /// </summary>
        public string StrLocked { get { return IsLocked ? "锁定".L10N() : "未锁定".L10N(); } set { IsLocked = "锁定" == value; } }

        /// <summary>
        /// 设备组ID
        /// </summary>
        public double ResId { get; set; }



        /// <summary>
        /// With IsScheduling true and StartDate set, StartDate is used. If scheduling is off or
        /// StartDate is null, SuggestStart is used, and that may itself be null.
        /// </summary>
        public DateTime? CalStartDate => IsScheduling && StartDate.HasValue ? StartDate : SuggestStart;

        /// <summary>
        /// Chosen independently of CalStartDate, so a scheduling plan with StartDate set but
        /// EndDate null yields an actual start and a suggested end.
        /// </summary>
        public DateTime? CalEndDate => IsScheduling && EndDate.HasValue ? EndDate : SuggestEnd;

        /// <summary>
        /// 下级工艺订单ID，一对一的工艺优化
        /// </summary>
        public double? NextProcessTechOrderId { get; set; }

        public ProductRelation? ProductRelation { get; set; }


        #region 数据库保存用

        /// <summary>
        /// 数据库保存类型
        /// </summary>
        public DBOperateType OperateType { get; private set; }

        /// <summary>
        /// Without isForce, only UnChanged becomes Modified, so a pending Insert or Delete is kept.
        /// With isForce the state becomes Modified from any state, replacing a pending Insert or
        /// Delete.
        /// </summary>
        public void MarkChanged(bool isForce = false)
        {

            if (isForce)
            {
                OperateType = DBOperateType.Modified;
            }
            else
            {
                if (OperateType == DBOperateType.UnChanged)
                {
                    OperateType = DBOperateType.Modified;
                }
            }
        }

        /// <summary>
        /// Called after a save. Resetting to UnChanged lets the next non-forced MarkChanged flag
        /// Modified again. The guard only skips a redundant assignment.
        /// </summary>
        public void MarkSaved()
        {
            if (OperateType != DBOperateType.UnChanged)
                OperateType = DBOperateType.UnChanged;
        }

        /// <summary>
        /// Sets Delete from any state, including Insert. A later non-forced MarkChanged leaves
        /// Delete in place, while a forced one turns it into Modified.
        /// </summary>
        public void MarkDeleted()
        {
            if (OperateType != DBOperateType.Delete)
                OperateType = DBOperateType.Delete;
        }

        /// <summary>
        /// 设置操作类型
        /// </summary>
        /// <param name="apData">装载计划数据集合</param>
        public void SetOperateType(APLoadingData apData)
        {
            // Copies the state from the loading data as a whole, overriding whatever the Mark
            // methods had set.
            OperateType = apData.OperateType;
        }

        #endregion

        public bool ReadOnly()
        {
            // True when the plan is locked, scheduling, or released (ReView). An unlocked,
            // non-scheduling plan with UnReview status returns false.
            return (IsLocked || IsScheduling) ||
                   ReviewStatus == ReviewStatus.ReView;
        }

        /// <summary>
        /// 最早开始时间，取物料到套时间与瓶颈设备完工时间的最晚值
        /// </summary>
        public DateTime? EarliestStartDate => RawMaterialDate != null && CruxCompleteDate != null
                    ? (RawMaterialDate > CruxCompleteDate ? RawMaterialDate : CruxCompleteDate)
                    : (RawMaterialDate ?? CruxCompleteDate);
    }

    /// <summary>
    /// 订单计划查询条件封装用类
    /// </summary>
    public class OrderPlanQuery
    {
        /// <summary>
        /// 产品订单编号
        /// </summary>
        public string ProductOrderCode { get; set; }

        /// <summary>
        /// 销售单号
        /// </summary>
        public string SaleNo { get; set; }

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode { get; set; }
        
        /// <summary>
        /// 下达状态
        /// </summary>
        public ReviewStatus? ReviewStatus { get; set; }
        
        /// <summary>
        /// 订单状态
        /// </summary>
        public ProductOrderState? OrderStatus { get; set; }

        /// <summary>
        /// 产品型号
        /// </summary>
        public string ProductModel { get; set; }
        
        /// <summary>
        /// 客户名称
        /// </summary>
        public string Customer { get; set; }

        /// <summary>
        /// 来源订单编号
        /// </summary>
        public string TopOrderCode { get; set; }


        /// <summary>
        /// 要求交期-开始(物料建议上线日期)
        /// </summary>
        public DateTime? RequireDeliveryStart { get; set; }

        /// <summary>
        /// 要求交期-结束(物料建议上线日期)
        /// </summary>
        public DateTime? RequireDeliveryEnd { get; set; }

         /// <summary>
        /// 承诺交期-开始(瓶颈设备建议上线日期)
        /// </summary>
        public DateTime? PromiseDeliveryStart { get; set; }

        /// <summary>
        /// 承诺交期-结束(瓶颈设备建议上线日期)
        /// </summary>
        public DateTime? PromiseDeliveryEnd { get; set; }

         /// <summary>
        /// 建议开始时间
        /// </summary>
        public DateTime? SuggestStart { get; set; }

        /// <summary>
        /// 建议结束时间
        /// </summary>
        public DateTime? SuggestEnd { get; set; }

    }
}
