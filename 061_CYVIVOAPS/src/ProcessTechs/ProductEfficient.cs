/*
 * Efficiency rules for scheduling. A root ProductEfficient ties an efficiency percentage to a
 * required process tech and an optional item and resource, and owns child ProductEfficientDetail
 * rows that give efficiencies by date. Both entities map to tables through their config classes.
 * ProductEfficientController queries them by key, by a list of process tech ids, or by a
 * ProductEfficientCriteria, whose Fetch passes itself to that controller. ProductEfficientInfo and
 * ProductEfficientInfoDetail are plain serializable copies of the same data that turn a stored
 * percentage into a fraction and pick a dated detail when one applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

namespace CYVIVO.APS.ProcessTechs
{
    /// <summary>
    /// 效率规则表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ProductEfficientCriteria))]
    [Label("效率规则表")]
    public class ProductEfficient : DataEntity
    {
        #region 构造与初始化
        public ProductEfficient()
            : base()
        {
            // Fills all four audit fields with the current identity and local clock time, so a new
            // record starts with its creator equal to its last updater.
            this.CreateBy = AppRuntime.IdentityId;
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }
        #endregion

        /// <summary>
        /// 效率
        /// </summary>
        [MinValue(0)]
        [Label("效率")]
        public static readonly Property<decimal> EfficientProperty =
            P<ProductEfficient>.Register(e => e.Efficient);
        /// <summary>
        /// Stored as a percentage: ProductEfficientInfo divides it by 100, and ProductEfficientRule
        /// rejects any value of 0 or less.
        /// </summary>
        public decimal Efficient
        {
            get { return this.GetProperty(EfficientProperty); }
            set { this.SetProperty(EfficientProperty, value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        [Label("生产资源")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ProductEfficient>.RegisterRefId(e => e.WipResourceId, ReferenceType.Default);
        /// <summary>
        /// Nullable, unlike ProcessTechId; the criteria query keeps rows with a null resource even
        /// when it filters by resource code or name.
        /// </summary>
        public double? WipResourceId
        {
            get { return (double?)this.GetRefNullableId(WipResourceIdProperty); }
            set { this.SetRefNullableId(WipResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ProductEfficient>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return this.GetRefEntity(WipResourceProperty); }
            set { this.SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// 生产资源名称
        /// </summary>
        [Label("生产资源名称")]
        public static readonly Property<string> WipResourceNameProperty =
            P<ProductEfficient>.RegisterView(e => e.WipResourceName, p => p.WipResource.Name);
        /// <summary>
        /// Read-only view property projected from WipResource.Name; the criteria query requests
        /// view properties through LoadWithViewProperty.
        /// </summary>
        public string WipResourceName
        {
            get { return this.GetProperty(WipResourceNameProperty); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductEfficient>.RegisterRefId(e => e.ItemId, ReferenceType.Default);
        /// <summary>
        /// Optional, like WipResourceId; the item code and name filters keep rows whose ItemId is
        /// null.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductEfficient>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<ProductEfficient>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }


        /// <summary>
        /// 物料规格型号
        /// </summary>
        [Label("物料规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<ProductEfficient>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 制程
        /// </summary>
        [Label("制程")]
        public static readonly IRefIdProperty ProcessTechIdProperty =
            P<ProductEfficient>.RegisterRefId(e => e.ProcessTechId, ReferenceType.Default);
        /// <summary>
        /// Required key and the only one the id-list query filters on; its code and name filters do
        /// not let empty references through the way the item and resource filters do.
        /// </summary>
        public double ProcessTechId
        {
            get { return (double)this.GetRefId(ProcessTechIdProperty); }
            set { this.SetRefId(ProcessTechIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ProductEfficient>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        public ProcessTech ProcessTech
        {
            get { return this.GetRefEntity(ProcessTechProperty); }
            set { this.SetRefEntity(ProcessTechProperty, value); }
        }

        /// <summary>
        /// 制程工艺名称
        /// </summary>
        [Label("制程工艺名称")]
        public static readonly Property<string> ProcessTechNameProperty =
            P<ProductEfficient>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
        public string ProcessTechName
        {
            get { return this.GetProperty(ProcessTechNameProperty); }
        }

        #region Properties

        /// <summary>
        /// 效率规则明细列表
        /// </summary>
        public static readonly ListProperty<EntityList<ProductEfficientDetail>> ProductEfficientDetailListProperty =
            P<ProductEfficient>.RegisterList(e => e.ProductEfficientDetailList);
        /// <summary>
        /// Loaded lazily through GetLazyList on first access; each row carries the same three
        /// values as ProductEfficientInfoDetail.
        /// </summary>
        public EntityList<ProductEfficientDetail> ProductEfficientDetailList
        {
            get { return this.GetLazyList(ProductEfficientDetailListProperty); }
        }
        #endregion




    }

        /// <summary>
    /// 效率规则表实体配置
    /// </summary>
    internal class ProductEfficientConfig : EntityConfig<ProductEfficient>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to the APS_PRO_EFFICIENT table and maps all registered properties
            // to it.
            Meta.MapTable("APS_PRO_EFFICIENT")
               .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 效率规则表控制器类
    /// </summary>
    public class ProductEfficientController : DomainController
    {
        /// <summary>
        /// 根据物料/制程工艺/资源获取效率规则记录
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="processTechId"></param>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public virtual ProductEfficient GetProductEfficient(double? itemId,
            double processTechId, double? resourceId)
        {
            // Matches all three keys exactly and returns the first hit or null;
            // ProductEfficientNotDuplicateRule uses this to find a conflicting record.
            return this.Query<ProductEfficient>()
                .Where(p => p.ItemId == itemId
                            && p.ProcessTechId == processTechId
                            && p.WipResourceId == resourceId
                )
                .FirstOrDefault();
        }

        /// <summary>
        /// 查询效率规则记录
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProductEfficient> GetProductEfficientList(ProductEfficientCriteria criteria)
        {
            // Each non-empty criterion narrows the query with a substring Contains. The item and
            // resource filters also let through rows whose reference is null, so an ItemCode of
            // "A1" matches a row with item code "XA12" or a row with no item at all.
            IEntityQueryer<ProductEfficient> queryer = this.Query<ProductEfficient>();

            if(criteria.ItemCode.IsNotEmpty())
            {
                queryer.Where(p => p.Item.Code.Contains(criteria.ItemCode) || p.ItemId == null);
            }
            if(criteria.ItemName.IsNotEmpty())
            {
                queryer.Where(p => p.Item.Name.Contains(criteria.ItemName) || p.ItemId == null);
            }
            if(criteria.WipResourceCode.IsNotEmpty())
            {
                queryer.Where(p => p.WipResource.Code.Contains(criteria.WipResourceCode) || p.WipResourceId == null);
            }
            if(criteria.WipResourceName.IsNotEmpty())
            {
                queryer.Where(p => p.WipResource.Name.Contains(criteria.WipResourceName) || p.WipResourceId == null);
            }
            if(criteria.ProcessTechCode.IsNotEmpty())
            {
                queryer.Where(p => p.ProcessTech.Code.Contains(criteria.ProcessTechCode));
            }
            if(criteria.ProcessTechName.IsNotEmpty())
            {
                queryer.Where(p => p.ProcessTech.Name.Contains(criteria.ProcessTechName));
            }
            // Sorts by the criteria's OrderInfoList and pages by its PagingInfo, eager-loading
            // view properties so the name and specification columns are filled.
            return queryer.OrderBy(criteria.OrderInfoList)
                .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据制程工艺获取效率规则
        /// </summary>
        /// <param name="processTechIds"></param>
        /// <returns></returns>
        public virtual EntityList<ProductEfficient> GetProductEfficientList(List<double> processTechIds)
        {
            // Hands the id list to SplitContains, whose callback queries the rules whose
            // ProcessTechId is in the tmpIds it receives.
            return processTechIds.SplitContains
                (tmpIds => this.Query<ProductEfficient>().Where(p => tmpIds.Contains(p.ProcessTechId)).ToList());
        }

        /// <summary>
        /// Loads every rule without filtering, paging or eager loading.
        /// </summary>
        public virtual EntityList<ProductEfficient> GetProductEfficientList()
        {
            return this.Query<ProductEfficient>().ToList();
        }
    }

    /// <summary>
    /// Query-form entity. Fetch sends the whole object to
    /// ProductEfficientController.GetProductEfficientList, which skips each string property that is
    /// empty.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("效率规则表查询")]
    public class ProductEfficientCriteria : Criteria
    {
        #region 属性 定义
        /// <summary>
        ///物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<ProductEfficientCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        ///物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<ProductEfficientCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }




        /// <summary>
        ///制程编码
        /// </summary>
        [Label("制程编码")]
        public static readonly Property<string> ProcessTechCodeProperty =
            P<ProductEfficientCriteria>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode
        {
            get { return this.GetProperty(ProcessTechCodeProperty); }
            set { this.SetProperty(ProcessTechCodeProperty, value); }
        }

        /// <summary>
        ///制程名称
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty =
            P<ProductEfficientCriteria>.Register(e => e.ProcessTechName);
        public string ProcessTechName
        {
            get { return this.GetProperty(ProcessTechNameProperty); }
            set { this.SetProperty(ProcessTechNameProperty, value); }
        }

        /// <summary>
        ///资源编码
        /// </summary>
        [Label("资源编码")]
        public static readonly Property<string> WipResourceCodeProperty =
            P<ProductEfficientCriteria>.Register(e => e.WipResourceCode);
        public string WipResourceCode
        {
            get { return this.GetProperty(WipResourceCodeProperty); }
            set { this.SetProperty(WipResourceCodeProperty, value); }
        }

        /// <summary>
        ///资源名称
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> WipResourceNameProperty =
            P<ProductEfficientCriteria>.Register(e => e.WipResourceName);
        public string WipResourceName
        {
            get { return this.GetProperty(WipResourceNameProperty); }
            set { this.SetProperty(WipResourceNameProperty, value); }
        }


        #endregion

        #region Expose Method

        /// <summary>
        /// 查询效率规则记录
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProductEfficientController>().GetProductEfficientList(this);
        }

        #endregion
    }

    /// <summary>
    /// 效率规则明细表
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("生效日期")]
    public class ProductEfficientDetail : DataEntity
    {
        /// <summary>
        /// Child reference back to the owning ProductEfficient, which lists these rows through
        /// ProductEfficientDetailList; ProductEfficientDetailRule checks effective dates within
        /// this parent.
        /// </summary>
        [Label("效率规则表")]
        public static readonly IRefIdProperty ProductEfficientIdProperty = P<ProductEfficientDetail>.RegisterRefId(e => e.ProductEfficientId, ReferenceType.Child);
        public double ProductEfficientId
        {
            get { return (double)this.GetRefId(ProductEfficientIdProperty); }
            set { this.SetRefId(ProductEfficientIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductEfficient> ProductEfficientProperty = P<ProductEfficientDetail>.RegisterRef(e => e.ProductEfficient, ProductEfficientIdProperty);
        public ProductEfficient ProductEfficient
        {
            get { return this.GetRefEntity(ProductEfficientProperty); }
            set { this.SetRefEntity(ProductEfficientProperty, value); }
        }

        /// <summary>
        /// 生效日期
        /// </summary>
        [Label("生效时间")]
        public static readonly Property<DateTime> EffectiveDateProperty =
            P<ProductEfficientDetail>.Register(e => e.EffectiveDate);
        /// <summary>
        /// Start of the period for this efficiency; GetEfficient compares it with a target date,
        /// and dates must be unique under one parent.
        /// </summary>
        public DateTime EffectiveDate
        {
            get { return this.GetProperty(EffectiveDateProperty); }
            set { this.SetProperty(EffectiveDateProperty, value); }
        }



        /// <summary>
        /// 效率
        /// </summary>
        [MinValue(0)]
        [Label("效率（%）")]
        public static readonly Property<decimal> EfficientProperty =
            P<ProductEfficientDetail>.Register(e => e.Efficient);
        /// <summary>
        /// A percentage, as its label shows: 90 becomes 0.9 once ProductEfficientInfo divides it by
        /// 100. ProductEfficientDetailRule rejects 0 or less.
        /// </summary>
        public decimal Efficient
        {
            get { return this.GetProperty(EfficientProperty); }
            set { this.SetProperty(EfficientProperty, value); }
        }


    }

    internal class ProductEfficientDetailConfig : EntityConfig<ProductEfficientDetail>
    {
        protected override void ConfigMeta()
        {
            // Binds the detail entity to the APS_PRO_EFFICIENT_DTL table with all registered
            // properties mapped.
            Meta.MapTable("APS_PRO_EFFICIENT_DTL")
               .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }


    #region 缓存

    /// <summary>
    /// Serializable snapshot of a rule and its details that does no database access; efficiency is
    /// read only through GetEfficient or GetLimitEfficient, which return fractions rather than
    /// percentages.
    /// </summary>
    [Serializable]
    public class ProductEfficientInfo
    {
        public double Id
        {
            get;
            set;
        }
        public decimal Efficient
        {
            // The getter is private, so outside code can set the base percentage but must read it
            // through the two methods that divide it by 100.
            private get;
            set;
        }

        public double? WipResourceId
        {
            get;
            set;
        }

        public double? ItemId
        {
            get;
            set;
        }

        public double ProcessTechId
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the first detail, in list order, whose EffectiveDate is on or before date, so
        /// the result depends on how Details is ordered. It falls back to the base value when
        /// Details is empty, when no date is given, or when no detail qualifies. Example: base 80,
        /// Details [(day 10, 95), (day 1, 90)], date day 5. The first row is later than day 5, the
        /// second qualifies, and the result is 0.9.
        /// </summary>
        public decimal GetEfficient(DateTime? date)
        {
            // Details?.Count > 0 is false when Details is null, so a null list is handled like an
            // empty one.
            if(Details?.Count > 0 && date.HasValue)
            {
                foreach(var item in Details)
                {
                    if(item.EffectiveDate <= date)
                        return item.Efficient / 100M;
                }
            }
            return this.Efficient / 100M;
        }

        /// <summary>
        /// 获得定额区间内的最大效率[小于该定额开始时间]
        /// </summary>
        /// <param name="toStart"></param>
        /// <param name="toEnd"></param>
        /// <param name="isMin">效率越小越好</param>
        /// <returns></returns>
        public decimal GetLimitEfficient(DateTime toStart, DateTime toEnd, bool isMin)
        {
            // Starts from the base percentage and considers only positive details dated on or
            // before toStart and before toEnd. With isMin true the loop takes any larger value, so
            // the result is the maximum; with isMin false it takes any smaller value, giving the
            // minimum. Example: base 80 with qualifying details 90 and 70 gives 0.9 when isMin is
            // true and 0.7 when it is false; a detail dated after toStart is ignored.
            var efficient = this.Efficient;
            if(Details.IsNotEmpty())
            {

                if(isMin)// 效率越小越好
                {
                    foreach(var item in Details)
                    {
                        // When toStart is earlier than toEnd, a date on or before toStart is
                        // already before toEnd, so the second test matters only when toEnd is on
                        // or before toStart.
                        if(item.EffectiveDate <= toStart && item.EffectiveDate < toEnd 
                            && item.Efficient > 0
                            && efficient < item.Efficient)
                        {
                            efficient = item.Efficient;
                        }
                    }
                }
                else// 效率越大越好
                {
                    foreach(var item in Details)
                    {
                        if(item.EffectiveDate <= toStart && item.EffectiveDate < toEnd 
                            && item.Efficient > 0
                            && efficient > item.Efficient)
                        {
                            efficient = item.Efficient;
                        }
                    }
                }
            }

            // Both the base value and any detail value are percentages here, so one division gives
            // the fraction, for example 70 becomes 0.7.
            return efficient / 100M;
        }

        /// <summary>
        /// GetEfficient searches this list in its stored order.
        /// </summary>
        public List<ProductEfficientInfoDetail> Details
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds a detail's parent id, effective date and percentage for use in
    /// ProductEfficientInfo.Details.
    /// </summary>
    [Serializable]
    public class ProductEfficientInfoDetail
    {
        public double ProductEfficientId
        {
            get;
            set;
        }

        public DateTime EffectiveDate
        {
            get;
            set;
        }

        public decimal Efficient
        {
            get;
            set;
        }
    }

    #endregion
}
