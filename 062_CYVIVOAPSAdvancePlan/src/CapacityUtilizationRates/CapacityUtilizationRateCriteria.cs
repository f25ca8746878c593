/*
 * Defines a query-criteria entity whose filters are an optional factory, resource group and
 * process tech type, plus start and end date ranges. Each filter is a nullable id property with an
 * entity property registered against it. `Fetch` passes the whole criteria object to
 * `CapacityUtilizationRateController.GetCapacityUtilizationRateList`, and that call builds the
 * result list.
 */
using System;
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting;
using CYVIVO.CSM;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.APS.Common.ResourceGroups;

namespace CYVIVO.APS.AdvancePlan.CapacityUtilizationRates
{
    /// <summary>
    /// 产能计算规则查询条件
    /// </summary>
    [Serializable]
    [QueryEntity, Label("产能计算规则查询")]
    public class CapacityUtilizationRateCriteria : Criteria
    {
        /// <summary>
        /// Registered as an association reference whose id is a nullable double; the entity
        /// property on the next line is bound to this id property.
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<CapacityUtilizationRateCriteria>.RegisterRefId(e => e.FactoryId, ReferenceType.Association);
        /// <summary>
        /// Registering the entity property against `FactoryIdProperty` ties `Factory` and
        /// `FactoryId` to one reference, not two independent values.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<CapacityUtilizationRateCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);
        [Label("资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<CapacityUtilizationRateCriteria>.RegisterRefId(e => e.ResourceGroupId, ReferenceType.Association);
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<CapacityUtilizationRateCriteria>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        [Label("制程工艺类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<CapacityUtilizationRateCriteria>.RegisterRefId(e => e.ProcessTechTypeId, ReferenceType.Association);
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<CapacityUtilizationRateCriteria>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        /// <summary>
        /// Unlike the saved entity's start and end times, these filters are `DateRange` values
        /// rather than single `DateTime`s.
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateRange> StartTimeProperty = P<CapacityUtilizationRateCriteria>.Register(e => e.StartTime);
        [Label("结束时间")]
        public static readonly Property<DateRange> EndTimeProperty = P<CapacityUtilizationRateCriteria>.Register(e => e.EndTime);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CapacityUtilizationRateCriteria()
        {
            // Both ranges are created here at minute precision with type `Unlimited`, so a freshly
            // built criteria never has a null `StartTime` or `EndTime`.
            StartTime = new DateRange()
            {
                DateTimePart = DateTimePart.Minute,
                DateRangeType = DateRangeType.Unlimited
            };

            EndTime = new DateRange()
            {
                DateTimePart = DateTimePart.Minute,
                DateRangeType = DateRangeType.Unlimited
            };
        }

        /// <summary>
        /// Read and written through the nullable-id accessors, so null stands for no factory
        /// chosen.
        /// </summary>
        public double? FactoryId
        {
            get { return GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        public double? ResourceGroupId
        {
            get { return GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// Resolved from `ResourceGroupProperty`, which is bound to `ResourceGroupIdProperty`;
        /// setting either side goes through that shared registration.
        /// </summary>
        public ResourceGroup ResourceGroup
        {
            get
            {
                return GetRefEntity(ResourceGroupProperty);
            }
            set
            {
                SetRefEntity(ResourceGroupProperty, value);
            }
        }

        public double? ProcessTechTypeId
        {
            get { return GetRefNullableId(ProcessTechTypeIdProperty); }
            set { SetRefNullableId(ProcessTechTypeIdProperty, value); }
        }

        public ProcessTechType ProcessTechType
        {
            get { return GetRefEntity(ProcessTechTypeProperty); }
            set { SetRefEntity(ProcessTechTypeProperty, value); }
        }

        /// <summary>
        /// Holds the range object itself; changing its fields after assignment acts on the same
        /// instance the property returns.
        /// </summary>
        public DateRange StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }

        public DateRange EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }
    
        /// <summary>
        /// Resolves the controller on each fetch and hands over `this`, so every filter set above
        /// is read by the controller, not applied here.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CapacityUtilizationRateController>()
                .GetCapacityUtilizationRateList(this);
        }
    }
}
