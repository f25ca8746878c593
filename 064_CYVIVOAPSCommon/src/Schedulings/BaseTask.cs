/*
 * Models one scheduled task on a resource as a group of per-order detail rows of type D,
 * sub-resource rows of type R and links to other tasks of the derived type M. Most order-level
 * values, such as quantity, priority, dates, item codes and order ids, are not stored but derived
 * from the details on each read, skipping details whose OperateType is Delete. CaculateDetails
 * narrows that set further to main items for mixed work. Several derived values are cached in
 * fields on first read and stay cached until InitFieldValue or SetInitValue clears them, so code
 * that edits Details must reset them. Change tracking runs through OperateType and MarkChanged,
 * and Copy moves the scalar scheduling fields over from another task, which may have different
 * type arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// M is the derived task type itself, so the relation dictionaries and the recursive order
    /// totals hold and call the concrete type without casts.
    /// </summary>
    [Serializable]
    public class BaseTask<D, R, M> : Cloneable
        where D : BaseTaskDetail
        where R : BaseTaskSubRes
        where M : BaseTask<D, R, M>
    {
        #region 基础字段

        /// <summary>
        /// Cache filled lazily by ProductOrderIds. An empty list counts as not yet filled, so the
        /// empty list that SetInitValue stores forces a rebuild on the next read.
        /// </summary>
        protected List<double> productOrderIds;

        /// <summary>
        /// Cache filled lazily by NextProTechOrderIds, with the same rule that an empty list means
        /// not yet filled.
        /// </summary>
        protected List<double> nextProTechOrderIds;

        /// <summary>
        /// Cache filled lazily by ProcessTechOrderIds, with the same rule that an empty list means
        /// not yet filled.
        /// </summary>
        protected List<double> processTechOrderIds;

        /// <summary>任务编码</summary>
        [DisplayConfig("ID", 1)]
        public string ID { get; set; }

        /// <summary>资源ID</summary>
        public double ResourceID { get; protected set; }

        /// <summary>设置资源编号和资源上会开工到下会收工的时间段</summary>
        /// <param name="resId">资源ID</param>
        /// <param name="productionStartTime">上会开工时间</param>
        /// <param name="productionEndTime">下会收工时间</param>
        public void SetResourceTime(double resId, DateTime productionStartTime, DateTime productionEndTime)
        {
            ResourceID = resId;
            ProductionStartTime = productionStartTime;
            // Passing DateTime.MinValue as the end leaves no explicit end, and ProductionEndTime
            // then falls back to EndTime.
            ProductionEndTime = productionEndTime;
        }

        /// <summary>计划开面送时间</summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// DateTime.MinValue marks that no production end was set.
        /// </summary>
        private DateTime _productionEndTime = DateTime.MinValue;

        /// <summary>上会开工时间</summary>
        public DateTime ProductionStartTime { get; protected set; }

        /// <summary>下会收工时间</summary>
        public DateTime ProductionEndTime
        {
            // With no explicit end and EndTime at 17:00, this returns 17:00. After SetResourceTime
            // with an end of 20:00, it returns 20:00 whatever EndTime holds.
            get { return _productionEndTime == DateTime.MinValue ? EndTime : _productionEndTime; }
            protected set { _productionEndTime = value; }
        }

        /// <summary>计划结束</summary>
        public DateTime EndTime { get; set; }

        /// <summary>占用时间</summary>
        public double Duration { get; set; }

        #endregion

        /// <summary>计划编码</summary>
        [DisplayConfig("计划编码", 1, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string PlanNo { get; set; }


        /// <summary>资源模具Id</summary>
        public double MouldId { get; set; }

        /// <summary>模具条码Id</summary>
        public double MouldBarId { get; set; }

        /// <summary>模具条码</summary>
        [DisplayConfig("模具条码", 2, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string MouldBarCode { get; set; }

        /// <summary>资源模具相关资源主ID</summary>
        public double MouldMainItemId { get; set; }

        /// <summary>副资源使用策略Id</summary>
        public double SubResStrategysId { get; set; }

        /// <summary>副资源条码</summary>
        [DisplayConfig("副资源条码", 2, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string SubResourceBarCode { get; set; }

        /// <summary>是否更换模式</summary>
        public bool IsSameMode { get; set; }

        /// <summary>是否混装作业</summary>
        public bool IsCombination { get; set; }

        /// <summary>
        /// Persistence state of the task. Outside the class hierarchy it changes only through
        /// SetOperateType, MarkChanged or Copy.
        /// </summary>
        public DBOperateType OperateType { get; protected set; }

        public void SetOperateType(DBOperateType operateType)
        {
            this.OperateType = operateType;
        }

        public bool IsVisible { get; protected set; }

        public void SetVisible(bool visible)
        {
            this.IsVisible = visible;
        }

        /// <summary>状态</summary>
        public TaskPlanStatus Status { get; set; }

        /// <summary>相似度</summary>
        public double Similarity { get; set; }

        /// <summary>任务信息明细</summary>
        public List<D> Details { get; protected set; }

        /// <summary>供计算的明细（选取其中混装主件或者普通工序或者主件 非删除数据）</summary>
        public IReadOnlyList<D> CaculateDetails
            => Details == null || Details.Count == 0
            ? new List<D>()
            : IsCombination
            ? Details.Where(x => x.IsMainItem).Where(x => x.OperateType != DBOperateType.Delete).ToList()
            : AlgorithmMarking == AlgorithmMarking.混装工序 && IsSameMode
            ? Details.Where(x => x.IsMainItem).Where(x => x.OperateType != DBOperateType.Delete).ToList()
            : Details.Where(x => x.OperateType != DBOperateType.Delete).ToList();

        /// <summary>
        /// CaculateDetails above returns an empty list for a null or empty Details. When
        /// IsCombination is set, or when the first active detail is marked 混装工序 and IsSameMode is
        /// set, it keeps only main items; otherwise it keeps all non-deleted details, and it builds
        /// a new list on each read. This property is a lazy filter instead, so it reflects later
        /// edits to Details, and it throws if Details is null.
        /// </summary>
        public IEnumerable<D> ActiveDetails => Details.Where(x => x.OperateType != DBOperateType.Delete);

        /// <summary>副资源信息</summary>
        public List<R> SubResList { get; set; }

        /// <summary>前置关系的任务集</summary>
        public Dictionary<ProductRelation, List<M>> PrepositionRelationTasks { get; } = new Dictionary<ProductRelation, List<M>>();

        /// <summary>后置关系的任务集</summary>
        public Dictionary<ProductRelation, List<M>> PostpositionRelationTasks { get; } = new Dictionary<ProductRelation, List<M>>();

        /// <summary>前置任务集的订单总数</summary>
        public int PrevOrderTotal
        {
            // Counts each task reachable backwards through PrepositionRelationTasks: each direct
            // predecessor plus that predecessor's own total. For A with predecessor B and B with
            // predecessor C, A gets 1 + (1 + 0) = 2. A task listed under several relations, or
            // reached along two paths, is counted once per occurrence, and the recursion assumes
            // the links form no cycle.
            get
            {
                var total = 0;
                if (PrepositionRelationTasks.Count > 0)
                {
                    var relationTasks = PrepositionRelationTasks.SelectMany(x => x.Value);
                    if (relationTasks.Any())
                        total += relationTasks.Count() + relationTasks.Sum(x => x.PrevOrderTotal);
                }
                return total;
            }
        }

        /// <summary>后置任务集的订单总数</summary>
        public int PostOrderTotal
        {
            // Same recursive walk as PrevOrderTotal, but over PostpositionRelationTasks. For
            // example, three direct successors with no successors of their own give 3.
            get
            {
                var total = 0;
                if (PostpositionRelationTasks.Count > 0)
                {
                    var relationTasks = PostpositionRelationTasks.SelectMany(x => x.Value);
                    if (relationTasks.Any())
                        total += relationTasks.Count() + relationTasks.Sum(x => x.PostOrderTotal);
                }
                return total;
            }
        }

        /// <summary>工艺工步的算法标记</summary>
        public AlgorithmMarking AlgorithmMarking
           => ActiveDetails.Any() ? ActiveDetails.First().AlgorithmMarking : AlgorithmMarking.无;

        /// <summary>计划量</summary>
        public double PlanAmount => CaculateDetails.Count > 0 ? CaculateDetails.Sum(x => x.PlanAmount) : 0;

        /// <summary>优先级</summary>
        public int Priority => ActiveDetails.Any() ? ActiveDetails.Min(x => x.Priority) : 0;

        /// <summary>对应工艺工步类型</summary>
        public double ProcessTechTypeId => ActiveDetails.Any() ? ActiveDetails.First().ProcessTechTypeId : 0;

        /// <summary>对应工艺工步标准类型</summary>
        public double ProcessTechId => ActiveDetails.Any() ? ActiveDetails.First().ProcessTechID : 0;

        /// <summary>分配的工厂编码</summary>
        public double AssignFactoryID
        {
            get
            {
                // Uses the first calculation detail, which is the first main item for a mixed
                // task. A result of -1 means there is no calculation detail.
                var detail = CaculateDetails.FirstOrDefault();
                return detail == null ? -1 : detail.FactoryID;
            }
        }

        /// <summary>生产订单ID集</summary>
        public List<double> ProductOrderIds
        {
            get
            {
                // The list is rebuilt whenever the cache is null or empty, so a task with no
                // active details recomputes it on every read. Once a non-empty list is built, it
                // is kept even if Details changes later, until SetInitValue clears it. It holds
                // one entry per active detail and keeps duplicates.
                if (productOrderIds == null || productOrderIds.Count == 0)
                {
                    if (ActiveDetails.Any())
                        productOrderIds = ActiveDetails.Select(x => x.ProductOrderID).ToList();
                    else
                        productOrderIds = new List<double>();
                }
                return productOrderIds;
            }
            private set => productOrderIds = value;
        }

        /// <summary>前置工序编码集</summary>
        public List<double> NextProTechOrderIds
        {
            get
            {
                // Cached under the same rule as ProductOrderIds. A detail without
                // NextProceTechOrderID contributes -1, so positions stay aligned one-to-one with
                // ActiveDetails.
                if (nextProTechOrderIds == null || nextProTechOrderIds.Count == 0)
                {
                    if (ActiveDetails.Any())
                        nextProTechOrderIds = ActiveDetails.Select(x => !x.NextProceTechOrderID.HasValue ? -1 : x.NextProceTechOrderID.Value).ToList();
                    else
                        nextProTechOrderIds = new List<double>();
                }
                return nextProTechOrderIds;
            }
            private set => nextProTechOrderIds = value;
        }
        /// <summary>工艺工序ID集</summary>
        public List<double> ProcessTechOrderIds
        {
            get
            {
                // Cached under the same rule as ProductOrderIds, with one ProcessTechOrderID per
                // active detail.
                if (processTechOrderIds == null || processTechOrderIds.Count == 0)
                {
                    if (ActiveDetails.Any())
                        processTechOrderIds = ActiveDetails.Select(x => x.ProcessTechOrderID).ToList();
                    else
                        processTechOrderIds = new List<double>();
                }
                return processTechOrderIds;
            }
            private set => processTechOrderIds = value;
        }

        /// <summary>交付日期 分配时的交付日期 默认时临时存放生产订单交期信息的字段</summary>
        public DateTime? PromiseDelivery => ActiveDetails.Any() ? (DateTime?)ActiveDetails.Min(x => x.PromiseDelivery) : null;

        /// <summary>销售订单交期</summary>
        [DisplayConfig("客户交期", 7, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public DateTime? RequireDelivery => ActiveDetails.Any() ? (DateTime?)ActiveDetails.Min(x => x.RequireDelivery) : null;

        /// <summary>关键零件的最晚结束时间</summary>
        public DateTime? CruxCompleteDate => ActiveDetails.Any() ? ActiveDetails.Max(x => x.CruxCompleteDate) : null;

        /// <summary>齐套日期（等料期）</summary>
        public DateTime? RawMaterialDate => ActiveDetails.Any() ? ActiveDetails.Max(x => x.RawMaterialDate) : null;

        /// <summary>最早开始日期</summary>
        public DateTime? EarliestStartDate
        {
            // PromiseDelivery and RequireDelivery above take the earliest date among active
            // details, while CruxCompleteDate, RawMaterialDate and this property take the latest.
            get
            {
                // Details without a value are filtered out first. If none remain, Max over the
                // empty nullable sequence yields null.
                return ActiveDetails.Any() ? ActiveDetails.Where(x => x.EarliestStartDate.HasValue).Max(x => x.EarliestStartDate) : null;
            }
        }

        /// <summary>任务的数据状态，判断生产订单的状态是否可用</summary>
        public TaskPlanDataState DataState
        {
            get
            {
                // Evaluated once and cached. The result is Invalid if any active detail's order is
                // INVALID or HANGUP, otherwise Valid. Later order-state changes on details are not
                // seen until InitFieldValue resets this to Initial.
                if (_dataState == TaskPlanDataState.Initial)
                {
                    if (ActiveDetails.Any(x => x.ProductOrderState == ProductOrderState.INVALID ||
                                      x.ProductOrderState == ProductOrderState.HANGUP))
                        _dataState = TaskPlanDataState.Invalid;
                    else
                        _dataState = TaskPlanDataState.Valid;
                }
                return _dataState;
            }
        }

        /// <summary>
        /// Initial means the state has not been evaluated yet.
        /// </summary>
        private TaskPlanDataState _dataState = TaskPlanDataState.Initial;

        /// <summary>
        /// An empty cache means not computed, so a task whose result is empty recomputes it on
        /// every read.
        /// </summary>
        private string _itemCode = string.Empty;
        /// <summary> 物料编码  </summary>
        [DisplayConfig("物料编码", 8, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string ItemCode
        {
            get
            {
                if (!string.IsNullOrEmpty(_itemCode))
                    return _itemCode;

                // Each active detail contributes its ProcessTechItemCode when present, otherwise
                // its order ItemCode. Duplicates are removed before joining, so P1, P1 and a
                // detail with only item code I2 give the two values P1 and I2.
                if (ActiveDetails.Any())
                    _itemCode = ActiveDetails.Select(x => string.IsNullOrEmpty(x.ProcessTechItemCode) ? x.ItemCode : x.ProcessTechItemCode).Distinct().ItemsToString();

                return _itemCode;
            }
        }

        private string _itemExtPropName = string.Empty;
        /// <summary>物料属性</summary>
        [DisplayConfig("物料属性", 6, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string ItemExtPropName
        {
            get
            {
                if (!string.IsNullOrEmpty(_itemExtPropName))
                    return _itemExtPropName;

                // Unlike ItemCode, this reads CaculateDetails, so for a mixed task only main items
                // contribute.
                var propNames = CaculateDetails.Select(x => x.ItemExtPropName).Distinct().ToList();
                _itemExtPropName = propNames.ItemsToString();
                return _itemExtPropName;
            }
        }

        private string _techParamCategory = string.Empty;
        /// <summary>工艺工步参数类型</summary>
        public string TechParamCategory
        {
            get
            {
                if (!string.IsNullOrEmpty(_techParamCategory))
                    return _techParamCategory;

                // Reads CaculateDetails, like ItemExtPropName, and caches the distinct joined
                // values under the same empty-means-not-computed rule.
                var cats = CaculateDetails.Select(x => x.TechParamCategory).Distinct().ToList();
                _techParamCategory = cats.ItemsToString();
                return _techParamCategory;
            }
        }

        /// <summary>客户Id  </summary>
        public string CustomerId
        {
            get
            {
                // Not cached. It is recomputed from active details on every read, with distinct
                // ids joined by commas.
                if (ActiveDetails.Any())
                    return ActiveDetails.Select(x => x.CustomerId).Distinct().ItemsToString(",");
                else
                    return string.Empty;
            }
        }

        /// <summary>车型Id </summary>
        public string ModelId
        {
            get
            {
                // Not cached. A null ModelId counts as one distinct value and is passed to
                // ItemsToString like the others.
                if (ActiveDetails.Any())
                    return ActiveDetails.Select(x => x.ModelId).Distinct().ItemsToString(",");
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 初始化一些标记
        /// </summary>
        protected void InitFieldValue()
        {
            // Clears the four cached values so the next reads recompute them from Details. The
            // order id lists are reset separately by SetInitValue.
            _itemCode = string.Empty;
            _itemExtPropName = string.Empty;
            _techParamCategory = string.Empty;
            _dataState = TaskPlanDataState.Initial;
        }

        protected void SetInitValue()
        {
            // Empty lists count as not yet filled, so each id-list getter rebuilds from
            // ActiveDetails on its next read.
            this.nextProTechOrderIds = new List<double>();
            this.processTechOrderIds = new List<double>();
            this.productOrderIds = new List<double>();
        }

        /// <summary> 标记为已改变是使用  </summary>
        public void MarkChanged()
        {
            // Only UnChanged moves to Modified. Any other state, such as Delete, is left as it is.
            if (OperateType == DBOperateType.UnChanged)
                OperateType = DBOperateType.Modified;
        }

        /// <summary>
        /// Copies only the task's own scalar fields. Details, SubResList, the relation dictionaries
        /// and the cached values are not copied, so this task's derived values still come from its
        /// own details. It works across type arguments because it reads only base-class members.
        /// </summary>
        public void Copy<D1, R1, M1>(BaseTask<D1, R1, M1> source)
            where D1 : BaseTaskDetail
            where R1 : BaseTaskSubRes
            where M1 : BaseTask<D1, R1, M1>
        {
            this.ID = source.ID;
            // source.ProductionEndTime is read through its getter. When the source had no explicit
            // end, this yields the source's EndTime, so the copy then holds that time as an
            // explicit end.
            this.SetResourceTime(source.ResourceID, source.ProductionStartTime, source.ProductionEndTime);
            this.StartTime = source.StartTime;

            // Sets the same value SetResourceTime has just stored.
            this.ProductionEndTime = source.ProductionEndTime;
            this.EndTime = source.EndTime;
            this.Duration = source.Duration;
            this.PlanNo = source.PlanNo;
            this.MouldId = source.MouldId;
            this.MouldBarId = source.MouldBarId;
            this.MouldBarCode = source.MouldBarCode;
            this.MouldMainItemId = source.MouldMainItemId;
            this.SubResStrategysId = source.SubResStrategysId;
            this.SubResourceBarCode = source.SubResourceBarCode;
            this.IsSameMode = source.IsSameMode;
            this.IsCombination = source.IsCombination;
            this.SetOperateType(source.OperateType);
            this.SetVisible(source.IsVisible);
            this.Status = source.Status;
            this.Similarity = source.Similarity;
        }
    }
}
