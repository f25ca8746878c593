/*
 * Describes the filters for querying pending semi-finished grass-silk output summaries and passes
 * the query to a controller. Each filter is a registered property read and written through
 * GetProperty and SetProperty. Reference filters pair a nullable id with an entity property bound
 * to that id, so an unset filter is null rather than zero. The constructor presets the
 * creation-date range. Fetch resolves GrassSilkTreatProductController from AppRuntime.Service and
 * passes this whole object to GetGrassSilkTreatProducts, which decides how each filter is applied.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// 半成品草丝待产量汇总实体查询条件
    /// </summary>
    [Serializable]
    [RootEntity]
    public class GrassSilkTreatProductCriteria : Criteria
    {
        /// <summary>
        /// Runs for every new criteria object, so a query built without touching CreateDate still
        /// carries a date range instead of null.
        /// </summary>
        public GrassSilkTreatProductCriteria()
        {
            // The range type is IncludingTodayAndBefore with Day precision, so it covers today and
            // earlier and compares whole days rather than times of day.
            this.CreateDate = new DateRange
            {
                // 智能查询常见范围
                DateRangeType = DateRangeType.IncludingTodayAndBefore,
                DateTimePart = DateTimePart.Day
            };
        }

        #region WorkOrderNo
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<GrassSilkTreatProductCriteria>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            get { return this.GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }
        #endregion

        #region No
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<GrassSilkTreatProductCriteria>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        #endregion

        #region ProductId
        /// <summary>
        /// ProductIdProperty is registered with RegisterRefId&lt;double&gt; and then handed to
        /// RegisterRef for ProductProperty, so the id and the Item entity describe one stored
        /// reference.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<GrassSilkTreatProductCriteria>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// 产品Id
        /// </summary>
        public double? ProductId
        {
            // Read as double?, so a product that was never chosen comes back as null instead of a
            // zero id.
            get { return this.GetRefNullableId<double>(ProductIdProperty); }
            set { this.SetRefNullableId(ProductIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ProductProperty = P<GrassSilkTreatProductCriteria>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public Items.Item Product
        {
            get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }
        #endregion

        #region CreateDate
        /// <summary>
        /// DateRange is stored as one object; assigning a new one through the setter replaces the
        /// default built in the constructor.
        /// </summary>
        [Label("制单日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<GrassSilkTreatProductCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion

        #region ResourceId
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<GrassSilkTreatProductCriteria>.RegisterRefId<double>(e => e.ResourceId);
        /// <summary>
        /// 资源Id
        /// </summary>
        public double? ResourceId
        {
            // Reads through GetRefId with a cast to double?, while ProductId and MachineId use
            // GetRefNullableId; either way the result is a nullable id.
            get { return (double?)this.GetRefId(ResourceIdProperty); }
            set { this.SetRefId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// 资源
        /// </summary>
        public static readonly RefEntityProperty<Resources.WipResources.WipResource> ResourceProperty = P<GrassSilkTreatProductCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 资源
        /// </summary>
        public Resources.WipResources.WipResource Resource
        {
            get { return this.GetRefEntity(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }
        #endregion ResourceId

        #region MachineId
        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<GrassSilkTreatProductCriteria>.RegisterRefId<double>(e => e.MachineId);
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<Resources.WipResources.WipResource> MachineProperty = P<GrassSilkTreatProductCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台Id
        /// </summary>
        public double? MachineId
        {
            // MachineProperty and ResourceProperty both reference WipResource, so the machine
            // filter and the resource filter select from the same kind of record.
            get { return this.GetRefNullableId<double>(MachineIdProperty); }
            set { this.SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        public Resources.WipResources.WipResource Machine
        {
            get { return this.GetRefEntity(MachineProperty); }
            set { this.SetRefEntity(MachineProperty, value); }
        }
        #endregion MachineId

        #region IsFinish -->是否完工
        /// <summary>
        /// A nullable bool gives three states, so null stays distinct from an explicit true or
        /// false.
        /// </summary>
        [Label("是否已完工")]
        public static readonly Property<bool?> IsFinishProperty = P<GrassSilkTreatProductCriteria>.Register(e => e.IsFinish);
        public bool? IsFinish
        {
            get { return this.GetProperty(IsFinishProperty); }
            set { this.SetProperty(IsFinishProperty, value); }
        }
        #endregion

        /// <summary>
        /// 查询实体
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // Resolves the controller on each fetch instead of holding it, and returns its
            // EntityList unchanged; this method applies no filtering of its own.
            return AppRuntime.Service.Resolve<GrassSilkTreatProductController>().GetGrassSilkTreatProducts(this);
        }
    }
}
