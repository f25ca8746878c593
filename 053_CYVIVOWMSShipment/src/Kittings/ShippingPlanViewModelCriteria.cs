/*
 * Holds the filters for the plan search: plan number, description, creator name and a creation
 * date range. Fetch passes the whole object to KittingController.GetShippingPlanViewModels to get
 * the result list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Shipment.Kittings
{
    [Serializable]
    [QueryEntity]
    [Label("计划查询")]
    public class ShippingPlanViewModelCriteria : Criteria
    {
        /// <summary>
        /// Each filter is registered through P&lt;ShippingPlanViewModelCriteria&gt;.Register with a
        /// lambda naming its property. The wrappers below read and write values only through these
        /// fields.
        /// </summary>
        [Label("方案编号")]
        public static readonly Property<string> NoProperty = P<ShippingPlanViewModelCriteria>.Register<string>(e => e.No);

        [Label("方案描述")]
        public static readonly Property<string> ProjectDescProperty = P<ShippingPlanViewModelCriteria>.Register<string>(e => e.ProjectDesc);

        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<ShippingPlanViewModelCriteria>.Register<string>(e => e.CreateByName);

        /// <summary>
        /// Registered as a DateRange, so creation time is filtered by a range rather than by one
        /// exact value.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ShippingPlanViewModelCriteria>.Register<DateRange>(e => e.CreateDate);

        /// <summary>
        /// 方案编码
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string ProjectDesc
        {
            get { return GetProperty(ProjectDescProperty); }
            set { SetProperty(ProjectDescProperty, value); }
        }


        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Passes this instance itself, so every filter value set on the properties above reaches
        /// the controller in one call.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<KittingController>().GetShippingPlanViewModels(this);
        }
    }
}
