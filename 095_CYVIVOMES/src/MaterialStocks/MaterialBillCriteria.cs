/*
 * Holds the filter values used to query material bill lists: a bill number, a process, a machine,
 * a production note number, a work order number, a creation date range and a bill state. Every
 * value is kept through a statically registered property rather than a backing field. Process and
 * Machine each pair a nullable id property with a reference-entity property registered against
 * that id. Fetch hands the whole criteria object to MaterialBillController.GetList, so every
 * property set here travels with that one call.
 */
using CYVIVO.Domain;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using System;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.MaterialStocks
{
    [Serializable]
    [QueryEntity]
    [Label("备料单查询实体")]
    public class MaterialBillCriteria : Criteria
    {
        [Label("备料单号")]
        public static readonly Property<string> NoProperty = P<MaterialBillCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// The id is registered as a double reference with ReferenceType.Normal, and the getter
        /// casts to double?, so an unset process reads as null instead of 0.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MaterialBillCriteria>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Registered with ProcessIdProperty as its id property, so this entity and ProcessId
        /// describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<MaterialBillCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Nullable like ProcessId. The machine is a WipResource rather than a dedicated machine
        /// type.
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<MaterialBillCriteria>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);
        public double? MachineId
        {
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// Carries the same label as MachineIdProperty, so the id and the entity show the same
        /// caption.
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<MaterialBillCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<MaterialBillCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        [Label("工单")]
        public static readonly Property<string> WoNoProperty = P<MaterialBillCriteria>.Register(e => e.WoNo);
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }


        /// <summary>
        /// A DateRange rather than a single date, so the filter holds a span of creation times.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<MaterialBillCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }


        /// <summary>
        /// 查询获取备料单列表
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on every fetch, and this criteria
            // object is passed as-is.
            return AppRuntime.Service.Resolve<MaterialBillController>().GetList(this);
        }

        /// <summary>
        /// The nullable enum lets the state filter stay unset. It is declared after Fetch but
        /// registered the same way as the other properties.
        /// </summary>
        [Label("备料状态")]
        public static readonly Property<MaterialBillState?> MaterialBillStateProperty = P<MaterialBillCriteria>.Register(e => e.MaterialBillState);
        public MaterialBillState? MaterialBillState
        {
            get { return GetProperty(MaterialBillStateProperty); }
            set { SetProperty(MaterialBillStateProperty, value); }
        }
    }
}
