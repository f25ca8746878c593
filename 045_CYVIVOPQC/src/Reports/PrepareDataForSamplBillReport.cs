/*
 * Describes one row of the sampling-inspection report source table, adding workshop, production
 * line, work group and process references to what PrepareDataForReport already carries. Each
 * reference is a pair: a static id property holding a double, and a static entity property
 * registered against that id property, so both accessors go through the same stored reference.
 * Workshop, line and work group ids are plain doubles and so always hold a value, while the
 * process id is nullable, so a row can exist without a process. The matching config class maps
 * every property to PQC_SAMPL_BILL_REPORT.
 */
using System;
using CYVIVO.QMS.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;

namespace CYVIVO.PQC.Reports
{
    /// <summary>
    /// 抽检检验报表数据来源
    /// </summary>
    [Serializable]
    [RootEntity, LabelAttribute("抽检检验报表数据来源表")]
    public class PrepareDataForSamplBillReport : PrepareDataForReport
    {
        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty =
            RegisterRefId<PrepareDataForSamplBillReport, double>(e => e.WorkShopId, ReferenceType.Normal);
        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = RegisterRef<PrepareDataForSamplBillReport, Enterprise>(e => e.WorkShop, WorkShopIdProperty);
        /// <summary>
        /// Non-nullable workshop id: reading it never yields null, and a row needs some value here
        /// even when no workshop entity is loaded.
        /// </summary>
        public double WorkShopId
        {
            get
            {
                return GetRefId(WorkShopIdProperty);
            }
            set
            {
                SetRefId(WorkShopIdProperty, value);
            }
        }
        /// <summary>
        /// Goes through WorkShopProperty, which was registered against WorkShopIdProperty, so
        /// setting the entity and setting the id act on the same reference.
        /// </summary>
        public Enterprise WorkShop
        {
            get
            {
                return GetRefEntity<Enterprise>(WorkShopProperty);
            }
            set
            {
                SetRefEntity(WorkShopProperty, value);
            }
        }

        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty =
            RegisterRefId<PrepareDataForSamplBillReport, double>(e => e.LineId, ReferenceType.Normal);
        /// <summary>
        /// 产线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = RegisterRef<PrepareDataForSamplBillReport, WipResource>(e => e.Line, LineIdProperty);
        /// <summary>
        /// Production line id, non-nullable like the workshop id; its entity counterpart is Line.
        /// </summary>
        public double LineId
        {
            get
            {
                return GetRefId(LineIdProperty);
            }
            set
            {
                SetRefId(LineIdProperty, value);
            }
        }
        /// <summary>
        /// Resolves the WipResource through LineProperty, which shares its stored reference with
        /// LineId.
        /// </summary>
        public WipResource Line
        {
            get
            {
                return GetRefEntity<WipResource>(LineProperty);
            }
            set
            {
                SetRefEntity(LineProperty, value);
            }
        }



        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty =
            RegisterRefId<PrepareDataForSamplBillReport, double>(e => e.WorkGroupId, ReferenceType.Normal);
        /// <summary>
        /// 班组
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = RegisterRef<PrepareDataForSamplBillReport, WorkGroup>(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// Work group id, also a non-nullable double, so each report row is tied to a work group.
        /// </summary>
        public double WorkGroupId
        {
            get
            {
                return GetRefId(WorkGroupIdProperty);
            }
            set
            {
                SetRefId(WorkGroupIdProperty, value);
            }
        }
        /// <summary>
        /// Entity side of the work group reference, bound to WorkGroupIdProperty at registration.
        /// </summary>
        public WorkGroup WorkGroup
        {
            get
            {
                return GetRefEntity<WorkGroup>(WorkGroupProperty);
            }
            set
            {
                SetRefEntity(WorkGroupProperty, value);
            }
        }


        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            RegisterRefId<PrepareDataForSamplBillReport, double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = RegisterRef<PrepareDataForSamplBillReport, Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// The only nullable reference id on this entity, read and written with the nullable
        /// helpers, so rows may leave the process empty.
        /// </summary>
        public double? ProcessId
        {
            get
            {
                return GetRefNullableId(ProcessIdProperty);
            }
            set
            {
                SetRefNullableId(ProcessIdProperty, value);
            }
        }
        /// <summary>
        /// Returns the Process for ProcessId through ProcessProperty; with no process id set there
        /// is no process to resolve.
        /// </summary>
        public Process Process
        {
            get
            {
                return GetRefEntity<Process>(ProcessProperty);
            }
            set
            {
                SetRefEntity(ProcessProperty, value);
            }
        }
    }
}
