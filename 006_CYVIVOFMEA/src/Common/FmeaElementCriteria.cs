/*
 * Query object for listing FMEA focus elements. It carries filter values for code, name, FMEA
 * type, product, responsible person, element status, stage and update time, each held in a
 * registered framework property. Each of the two references pairs a nullable id property with an
 * entity property registered against that id. Fetch resolves FmeaElementService and passes this
 * object, with its paging and ordering, to GetFmeaElementList, then returns that list unchanged.
 */
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Common
{
    /// <summary>
    /// FMEA聚焦元素查询实体
    /// </summary>
    [QueryEntity]
    [LabelOfClass("FMEA聚焦元素查询实体")]
    [Serializable]
    public class FmeaElementCriteria : Criteria
    {

        /// <summary>
        /// 编码
        /// </summary>
        [LabelOfProperty("编码")]
        public static readonly Property<string> CodeProperty = P<FmeaElementCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return base.GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 项目
        /// </summary>
        [LabelOfProperty("项目")]
        public static readonly Property<string> NameProperty = P<FmeaElementCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return base.GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// FMEA类别
        /// </summary>
        [LabelOfProperty("FMEA类别")]
        public static readonly Property<FmeaType?> FmeaTypeProperty = P<FmeaElementCriteria>.Register(e => e.FmeaType);
        /// <summary>
        /// FmeaType and ElementStatus are nullable, so either can be left unset; GetFmeaElementList
        /// decides how an unset value filters.
        /// </summary>
        public FmeaType? FmeaType
        {
            get { return base.GetProperty(FmeaTypeProperty); }
            set { SetProperty(FmeaTypeProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        [LabelOfProperty("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<FmeaElementCriteria>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// The product filter is stored as a nullable id read through GetRefNullableId;
        /// ItemProperty below is registered against this id property, which pairs the Item entity
        /// with it.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<FmeaElementCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 责任人
        /// </summary>
        [LabelOfProperty("责任人")]
        public static readonly IRefIdProperty ResponsiblePersonIdProperty =
            P<FmeaElementCriteria>.RegisterRefId(e => e.ResponsiblePersonId);
        /// <summary>
        /// Registered against ResponsiblePersonIdProperty, which pairs the person entity with the
        /// id filter in the same way as Item and ItemId.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ResponsiblePersonProperty = P<FmeaElementCriteria>.RegisterRef(e => e.ResponsiblePerson, ResponsiblePersonIdProperty);
        public double? ResponsiblePersonId
        {
            get { return GetRefNullableId(ResponsiblePersonIdProperty); }
            set { SetRefNullableId(ResponsiblePersonIdProperty, value); }
        }
        public Employee ResponsiblePerson
        {
            get { return GetRefEntity(ResponsiblePersonProperty); }
            set { SetRefEntity(ResponsiblePersonProperty, value); }
        }
        /// <summary>
        /// 项目（聚集元素）状态
        /// </summary>
        [LabelOfProperty("项目（聚集元素）状态")]
        public static readonly Property<FmeaElementStatus?> ElementStatusProperty =
         P<FmeaElementCriteria>.Register(e => e.ElementStatus);
        public FmeaElementStatus? ElementStatus
        {
            get { return GetProperty(ElementStatusProperty); }
            set { SetProperty(ElementStatusProperty, value); }
        }
        /// <summary>
        /// 阶段
        /// </summary>
        [LabelOfProperty("阶段")]
        public static readonly Property<FMEAStage> StageProperty =
         P<FmeaElementCriteria>.Register(e => e.Stage);

        /// <summary>
        /// Unlike the type and status filters, Stage is not nullable, so the criteria always holds
        /// a stage value.
        /// </summary>
        public FMEAStage Stage
        {
            get { return GetProperty(StageProperty); }
            set { SetProperty(StageProperty, value); }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        [LabelOfProperty("修改时间")]
        public static readonly Property<DateRange> UpdateTimeProperty =
         P<FmeaElementCriteria>.Register(e => e.UpdateTime);

        /// <summary>
        /// The update-time filter holds a date range rather than a single date.
        /// </summary>
        public DateRange UpdateTime
        {
            get { return GetProperty(UpdateTimeProperty); }
            set { SetProperty(UpdateTimeProperty, value); }
        }

        #region 加载方法
        /// <summary>
        /// The service is resolved from AppRuntime on each fetch rather than kept on this
        /// serializable criteria object.
        /// </summary>
        protected override EntityList Fetch()
        {
            var dataService = AppRuntime.Service.Resolve<FmeaElementService>();
            // PagingInfo and OrderInfoList come from the base Criteria, so any paging and ordering
            // set on this object reach the service as they are.
            var result = dataService.GetFmeaElementList(this, PagingInfo, OrderInfoList);
            return result;
        }
        #endregion
    }
}
