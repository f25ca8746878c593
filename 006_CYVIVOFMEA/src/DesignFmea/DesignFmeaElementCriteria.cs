/*
 * Holds the filter values for querying DesignFmeaElement records: product, FMEA element, FMEA
 * type, creation time and element status. When Fetch runs, the criteria hands itself to
 * DesignFmeaService. DesignFmeaElement names this class in its ConditionQueryType attribute. Each
 * reference filter is a registered id property paired with an entity property built on it. How
 * each field narrows the result is decided inside GetDesignFmeaElementList, not here.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.DesignFmea
{
    /// <summary>
    /// 结构分析查询实体
    /// </summary>
    [Serializable]
    [Label("结构分析查询实体")]
    [QueryEntity]
    public class DesignFmeaElementCriteria : Criteria
    {
        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<DesignFmeaElementCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            // The raw id from GetRefId is cast to double?, matching the nullable type of this
            // filter.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// ItemProperty is registered on ItemIdProperty, so Item and ItemId go through one
        /// registered reference id.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<DesignFmeaElementCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// FmeaElement
        /// </summary>
        public static readonly IRefIdProperty FmeaElementIdProperty = P<DesignFmeaElementCriteria>.RegisterRefId(e => e.FmeaElementId, ReferenceType.Normal);
        public double? FmeaElementId
        {
            get { return (double?)GetRefId(FmeaElementIdProperty); }
            set { SetRefId(FmeaElementIdProperty, value); }
        }
        /// <summary>
        /// FmeaElementProperty is built on FmeaElementIdProperty in the same way as Item is built
        /// on ItemIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<FmeaElement> FmeaElementProperty = P<DesignFmeaElementCriteria>.RegisterRef(e => e.FmeaElement, FmeaElementIdProperty);
        public FmeaElement FmeaElement
        {
            get { return GetRefEntity(FmeaElementProperty); }
            set { SetRefEntity(FmeaElementProperty, value); }
        }

        /// <summary>
        /// FMEA类型
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType?> FmeaTypeProperty = P<DesignFmeaElementCriteria>.Register(e => e.FmeaType);
        /// <summary>
        /// The FMEA type is nullable, like the other plain filter fields in this class.
        /// </summary>
        public FmeaType? FmeaType
        {
            get { return GetProperty(FmeaTypeProperty); }
            set { this.SetProperty(FmeaTypeProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime?> CreateTimeProperty = P<DesignFmeaElementCriteria>.Register(e => e.CreateTime);
        public DateTime? CreateTime
        {
            get { return GetProperty(CreateTimeProperty); }
            set { this.SetProperty(CreateTimeProperty, value); }
        }


        /// <summary>
        /// 项目（聚集元素）状态
        /// </summary>
        [Label("项目（聚集元素）状态")]
        public static readonly Property<FmeaElementStatus?> ElementStatusProperty = P<DesignFmeaElementCriteria>.Register(e => e.ElementStatus);
        /// <summary>
        /// The status filter is nullable, unlike the non-nullable ElementStatus view on
        /// DesignFmeaElement.
        /// </summary>
        public FmeaElementStatus? ElementStatus
        {
            get { return GetProperty(ElementStatusProperty); }
            set { this.SetProperty(ElementStatusProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ElementNameProperty = P<DesignFmeaElementCriteria>.RegisterView(e => e.ElementName, p => p.FmeaElement.Name);
        /// <summary>
        /// This read-only view follows FmeaElement.Name and has no setter, so callers cannot assign
        /// it as a filter value.
        /// </summary>
        public string ElementName { get { return GetProperty(ElementNameProperty); } }

        /// <summary>
        /// This override runs the query. It resolves DesignFmeaService from AppRuntime.Service and
        /// passes this criteria together with PagingInfo to GetDesignFmeaElementList. The list that
        /// call produces is returned as is.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<DesignFmeaService>();
            return service.GetDesignFmeaElementList(this, PagingInfo);
        }
    }
}
