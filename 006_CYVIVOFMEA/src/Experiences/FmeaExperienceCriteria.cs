/*
 * Holds the search conditions for the FMEA experience list and runs the search itself. The
 * nullable ids and type mean "no filter" when unset, because FmeaExperienceDao adds a condition
 * only for values that are present. UpdateTime supplies optional lower and upper bounds. Fetch
 * passes the whole criteria object through FmeaExperienceService to the DAO, which also reads its
 * ordering and paging settings.
 */
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;

namespace CYVIVO.FMEA.Experiences
{
    [Serializable]
    [QueryEntity]
    [Label("FMEA经验库查询实体")]
   public class FmeaExperienceCriteria : Criteria
    {
        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType?> FmeaTypeProperty = P<FmeaExperienceCriteria>.Register(e => e.FmeaType);
        public FmeaType? FmeaType
        {
            get { return GetProperty(FmeaTypeProperty); }
            set { SetProperty(FmeaTypeProperty, value); }
        }

        /// <summary>
        /// 产品Id
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<FmeaExperienceCriteria>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Registered as a double reference id but exposed as double? through the nullable getter
        /// and setter, so null leaves the product unfiltered; when set, it is matched against the
        /// joined range plan's ItemId.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<FmeaExperienceCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 责任人Id
        /// </summary>
        [Label("责任人")]
        public static readonly IRefIdProperty ResponsiblePersonIdProperty = P<FmeaExperienceCriteria>.RegisterRefId<double>(e => e.ResponsiblePersonId);
        /// <summary>
        /// Compared with the joined FmeaRangePlan's ResponsiblePersonId, not with the experience's
        /// stored responsible person name.
        /// </summary>
        public double? ResponsiblePersonId
        {
            get { return GetRefNullableId(ResponsiblePersonIdProperty); }
            set { SetRefNullableId(ResponsiblePersonIdProperty, value); }
        }

        /// <summary>
        /// 责任人
        /// </summary>
        public static readonly RefEntityProperty<Employee> ResponsiblePersonProperty = P<FmeaExperienceCriteria>.RegisterRef(e => e.ResponsiblePerson, ResponsiblePersonIdProperty);
        public Employee ResponsiblePerson
        {
            get { return GetRefEntity(ResponsiblePersonProperty); }
            set { SetRefEntity(ResponsiblePersonProperty, value); }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateRange> UpdateTimeProperty = P<FmeaExperienceCriteria>.Register(e => e.UpdateTime);
        /// <summary>
        /// Each end is optional and inclusive: with only BeginValue set, every row whose UpdateDate
        /// is at or after that value matches.
        /// </summary>
        public DateRange UpdateTime
        {
            get { return GetProperty(UpdateTimeProperty); }
            set { SetProperty(UpdateTimeProperty, value); }
        }

        /// <summary>
        /// Resolves FmeaExperienceService from AppRuntime on each call and passes this criteria
        /// object through unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FmeaExperienceService>().GetFmeaExperienceList(this);
        }
    }
}
