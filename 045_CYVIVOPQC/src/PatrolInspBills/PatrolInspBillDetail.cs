/*
 * Defines the detail row of a patrol inspection bill. It links to an optional process and to its
 * owning PatrolInspBill through a composition reference. It also holds lazily loaded lists of test
 * values and defect pictures, plus three text or number fields recorded when a report is
 * generated. Each value is stored through a static property registration and read or written with
 * the base Get/Set helpers keyed by that registration.
 */
namespace CYVIVO.PQC.PatrolInspBills
{
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.QMS.Common;
    using CYVIVO.Tech.Processs;
    using System;

    /// <summary>
    /// ChildEntity marks this type as a child entity; the owning bill is given by the composition
    /// reference PatrolInspBillIdProperty below.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("PQC巡检单明细")]
    [DisplayMember("InspectItemName")]
    public class PatrolInspBillDetail : BillDetailBase
    {
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<PatrolInspBillDetail>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Association);
        /// <summary>
        /// Nullable because the process link is an optional association; null means the detail has
        /// no process.
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序 导航属性
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<PatrolInspBillDetail>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Registered against ProcessIdProperty, so this navigation property and ProcessId describe
        /// the same reference.
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 当前实体属于那个巡检单
        /// </summary>
        [Label("巡检单")]
        public static readonly IRefIdProperty PatrolInspBillIdProperty = P<PatrolInspBillDetail>.RegisterRefId<double>(e => e.PatrolInspBillId, ReferenceType.Composition);
        /// <summary>
        /// Non-nullable, with ReferenceType.Composition, so every detail carries the id of the
        /// patrol bill that owns it.
        /// </summary>
        public double PatrolInspBillId
        {
            get { return GetRefId(PatrolInspBillIdProperty); }
            set { SetRefId(PatrolInspBillIdProperty, value); }
        }

        public static readonly RefEntityProperty<PatrolInspBill> PatrolInspBillProperty = P<PatrolInspBillDetail>.RegisterRef<PatrolInspBill>(e => e.PatrolInspBill, PatrolInspBillIdProperty);
        public PatrolInspBill PatrolInspBill
        {
            get { return GetRefEntity<PatrolInspBill>(PatrolInspBillProperty); }
            set { SetRefEntity(PatrolInspBillProperty, value); }
        }

        [Label("测试值明细")]
        public static readonly ListProperty<EntityList<PatrolInspVal>> ValueListProperty = P<PatrolInspBillDetail>.RegisterList<EntityList<PatrolInspVal>>(e => e.ValueList);
        /// <summary>
        /// Read-only and fetched through GetLazyList; items are added to the returned list rather
        /// than replacing it.
        /// </summary>
        public EntityList<PatrolInspVal> ValueList
        {
            get { return GetLazyList<EntityList<PatrolInspVal>>(ValueListProperty); }
        }

        /// <summary>
        /// Hands the base class the test-value list as a non-generic EntityList, so code written
        /// against BillDetailBase can reach PatrolInspVal rows.
        /// </summary>
        public override EntityList CheckValueList
        {
            get
            {
                return ValueList;
            }
        }
        /// <summary>
        /// 缺陷图片明细列表(用来导入缺陷值和图片)
        /// </summary>
        public static readonly ListProperty<EntityList<PatrolInspDefectPic>> DefectPicListProperty = P<PatrolInspBillDetail>.RegisterList<EntityList<PatrolInspDefectPic>>(e => e.DefectPicList);
        /// <summary>
        /// Loaded lazily like ValueList; its PatrolInspDefectPic rows are the ones
        /// DoDeleteDefectPic finds by PictureId and deletes together with their attachment.
        /// </summary>
        public EntityList<PatrolInspDefectPic> DefectPicList
        {
            get { return GetLazyList<EntityList<PatrolInspDefectPic>>(DefectPicListProperty); }
        }


        /// <summary>
        /// 生成报检时，缺陷数总计
        /// </summary>
        [Label("生成报告检验项目缺陷数")]
        public static readonly Property<decimal?> DefectTotalQtyProperty = P<PatrolInspBillDetail>.Register<decimal?>(e => e.DefectTotalQty);
        /// <summary>
        /// Nullable, so a detail that has not been through report generation can keep no total.
        /// </summary>
        public decimal? DefectTotalQty
        {
            get { return GetProperty(DefectTotalQtyProperty); }
            set { SetProperty(DefectTotalQtyProperty, value); }
        }

        /// <summary>
        /// 生成报告的时候，记录的缺陷描述，在复检和样品封样拿已经不在明细上的缺陷使用
        /// </summary>
        [Label("生成报告检验项目缺陷描述")]
        public static readonly Property<string> JoinDefectDescriptionsProperty = P<PatrolInspBillDetail>.Register<string>(e => e.JoinDefectDescriptions);
        /// <summary>
        /// Stored as one string, which lets recheck and sample sealing read the descriptions after
        /// the defects are no longer on the detail.
        /// </summary>
        public string JoinDefectDescriptions
        {
            get { return GetProperty(JoinDefectDescriptionsProperty); }
            set { SetProperty(JoinDefectDescriptionsProperty, value); }
        }

        /// <summary>
        /// 不合格测量值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty = P<PatrolInspBillDetail>.Register<string>(e => e.JoinCheckValues);
        /// <summary>
        /// Backed by the registration named JoinCheckValuessProperty; any code that looks up the
        /// property by its registration must use that name.
        /// </summary>
        public string JoinCheckValues
        {
            get { return GetProperty(JoinCheckValuessProperty); }
            set { SetProperty(JoinCheckValuessProperty, value); }
        }
    }
}
