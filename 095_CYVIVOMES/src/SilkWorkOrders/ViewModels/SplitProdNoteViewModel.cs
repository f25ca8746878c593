/*
 * Carries the input for splitting a production note: the note being split, identified by
 * OriginalProdNoteId and OriginalProdNoteNo, the process name, an optional machine, and the
 * quantity and planned start and end for the new part. Every field is a registered property read
 * and written through GetProperty and SetProperty. The machine is held as a nullable id paired
 * with its WipResource entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.SilkWorkOrders.ViewModels
{
    /// <summary>
    /// 作业批指令表 SplitProdNoteViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("拆分生产通知单ViewModel")]
    public class SplitProdNoteViewModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// 原生产通知单Id
        /// </summary>
        [Label("原生产通知单Id")]
        public static readonly Property<double> OriginalProdNoteIdProperty = P<SplitProdNoteViewModel>.Register(e => e.OriginalProdNoteId);
        /// <summary>
        /// The id and the number of the original note are stored as separate properties, and
        /// nothing here checks that they name the same note.
        /// </summary>
        public double OriginalProdNoteId
        {
            get { return GetProperty(OriginalProdNoteIdProperty); }
            set { SetProperty(OriginalProdNoteIdProperty, value); }
        }

        /// <summary>
        /// 原生产通知单号
        /// </summary>
        [Label("原生产通知单号")]
        public static readonly Property<string> OriginalProdNoteNoProperty = P<SplitProdNoteViewModel>.Register(e => e.OriginalProdNoteNo);
        public string OriginalProdNoteNo
        {
            get { return GetProperty(OriginalProdNoteNoProperty); }
            set { SetProperty(OriginalProdNoteNoProperty, value); }
        }

        /// <summary>
        /// 工序名字
        /// </summary>
        [Label("工序名字")]
        public static readonly Property<string> ProcessNameProperty = P<SplitProdNoteViewModel>.Register(e => e.ProcessName);
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
            set { SetProperty(ProcessNameProperty, value); }
        }

        /// <summary>
        ///机台号ID
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<SplitProdNoteViewModel>.RegisterRefId<double>(e => e.MachineId);
        /// <summary>
        /// Nullable, so a split part can be left without a machine. RegisterRefId&lt;double&gt;
        /// stores the id as a double.
        /// </summary>
        public double? MachineId
        {
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台号实体
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<SplitProdNoteViewModel>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// Bound to MachineIdProperty at registration, so this entity and MachineId describe the
        /// same WipResource.
        /// </summary>
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        [MinValue(0)]
        public static readonly Property<decimal> PlanQtyProperty = P<SplitProdNoteViewModel>.Register(e => e.PlanQty);
        /// <summary>
        /// The MinValue(0) attribute on the registered property declares zero as the lowest allowed
        /// quantity, which puts negative splits outside that range.
        /// </summary>
        public decimal PlanQty
        {
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<SplitProdNoteViewModel>.Register(e => e.PlanBeginDate,new PropertyMetadata<DateTime>() { DateTimePart=DateTimePart.DateTime});
        /// <summary>
        /// DateTimePart.DateTime keeps the time of day as well as the date, even though the label
        /// only says date.
        /// </summary>
        public DateTime PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
            set { SetProperty(PlanBeginDateProperty, value); }
        }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束日期")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<SplitProdNoteViewModel>.Register(e => e.PlanEndDate, new PropertyMetadata<DateTime>() { DateTimePart = DateTimePart.DateTime });
        /// <summary>
        /// Registered with the same metadata as PlanBeginDate, so the start and the end use the
        /// same precision.
        /// </summary>
        public DateTime PlanEndDate
        {
            get { return GetProperty(PlanEndDateProperty); }
            set { SetProperty(PlanEndDateProperty, value); }
        }
        #endregion
    }
}
