/*
 * Holds the filter values for a fitting-change query and passes itself to the fitting controller,
 * which returns the matching list. Each reference filter has two parts: a nullable id property and
 * an entity property registered against that id property. This applies to both the department and
 * the process filters. The plain filters are an equipment code, an application date range and a
 * serial number. Fetch is the only place the query runs, and it resolves the controller at call
 * time rather than holding one.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;

namespace CYVIVO.EMS.Fittings.Changes
{
    [Serializable, QueryEntity]
    [Label("配件更换查询实体")]
    public class FittingChangeCriteria : Criteria
    {
        #region Properties
        [Label("设备使用部门")]
        public static readonly IRefIdProperty EquipUseDeptIdProperty = P<FittingChangeCriteria>.RegisterRefId<double>(e => e.EquipUseDeptId);

        /// <summary>
        /// Nullable, so the department criterion can be left unset.
        /// </summary>
        public double? EquipUseDeptId
        {
            get { return GetRefNullableId(EquipUseDeptIdProperty); }
            set { SetRefNullableId(EquipUseDeptIdProperty, value); }
        }

        /// <summary>
        /// Registered against EquipUseDeptIdProperty, so this entity property and the id above
        /// describe one department reference.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EquipUseDeptProperty = P<FittingChangeCriteria>.RegisterRef(e => e.EquipUseDept, EquipUseDeptIdProperty);

        public Enterprise EquipUseDept
        {
            get { return GetRefEntity(EquipUseDeptProperty); }
            set { SetRefEntity(EquipUseDeptProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<FittingChangeCriteria>.RegisterRefId<double>(e => e.ProcessId);

        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Paired with ProcessIdProperty in the same way as the department filter.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<FittingChangeCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);

        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("设备")]
        public static readonly Property<string> EquipCodeProperty = P<FittingChangeCriteria>.Register(e => e.EquipCode);

        public string EquipCode
        {
            get { return GetProperty(EquipCodeProperty); }
            set { SetProperty(EquipCodeProperty, value); }
        }

        /// <summary>
        /// A range rather than a single date, so the application time can be bounded from both
        /// ends.
        /// </summary>
        [Label("申请时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<FittingChangeCriteria>.Register(e => e.CreateDate);

        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("序列号")]
        public static readonly Property<string> NewFittingNoProperty = P<FittingChangeCriteria>.Register(e => e.NewFittingNo);

        public string NewFittingNo
        {
            get { return GetProperty(NewFittingNoProperty); }
            set { SetProperty(NewFittingNoProperty, value); }
        }


        #endregion



        /// <summary>
        /// Resolves FittingController from the application service container on each call and hands
        /// over this whole criteria object. Any filter added above takes effect only if
        /// GetFittingChanges reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FittingController>().GetFittingChanges(this);
        }
    }
}
