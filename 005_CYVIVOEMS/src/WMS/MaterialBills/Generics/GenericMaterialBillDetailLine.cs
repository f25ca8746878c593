/*
 * Child entity for one line under a material bill detail. It keeps its parent's id and reference,
 * a line number, the applied and actually issued quantities, optional optimization counts, and a
 * batch task code with its SAW file name. The parent link is a ref id registered with
 * ReferenceType.Parent, plus a reference property built on that same id, so the id and the entity
 * are tied together through MrpDetailIdProperty. All values are read and written through
 * registered descriptors rather than fields.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.WMS.MaterialBills.Generics
{
    /// <summary>
    /// GenericMaterialBillDetailLine
    /// </summary>
    [Serializable()]
    [ChildEntity]
    public class GenericMaterialBillDetailLine : DataEntity
    {
        [Label("领料单明细Id")]
        public static readonly IRefIdProperty MrpDetailIdProperty =
            P<GenericMaterialBillDetailLine>.RegisterRefId<global::System.Double>(e => e.MrpDetailId, ReferenceType.Parent);
        /// <summary>
        /// The value from GetRefId is cast to double, matching the type argument given to
        /// RegisterRefId above.
        /// </summary>
        public double MrpDetailId
        {
            get { return (double)GetRefId(MrpDetailIdProperty); }
            set { SetRefId(MrpDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<MaterialBillDetail> MrpDetailProperty =
            P<GenericMaterialBillDetailLine>.RegisterRef(e => e.MrpDetail, MrpDetailIdProperty);
        /// <summary>
        /// Reference to the owning MaterialBillDetail, registered over MrpDetailIdProperty so it
        /// shares the id that MrpDetailId reads and writes.
        /// </summary>
        public MaterialBillDetail MrpDetail
        {
            get { return this.GetRefEntity(MrpDetailProperty); }
            set { this.SetRefEntity(MrpDetailProperty, value); }
        }
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<global::System.Double> LineNumProperty =
            P<GenericMaterialBillDetailLine>.Register(e => e.LineNum);

        /// <summary>
        /// Line number, held as a double like the other numeric fields here.
        /// </summary>
        public global::System.Double LineNum
        {
            get { return GetProperty(LineNumProperty); }
            set { SetProperty(LineNumProperty, value); }
        }

        /// <summary>
        /// 申请数量
        /// </summary>
        [Label("申请数量")]
        public static readonly Property<global::System.Double> ApplyNumProperty =
            P<GenericMaterialBillDetailLine>.Register(e => e.ApplyNum);

        /// <summary>
        /// RealSendNum below holds the quantity actually issued. The two are stored independently,
        /// so nothing here keeps one at or below the other.
        /// </summary>
        public global::System.Double ApplyNum
        {
            get { return GetProperty(ApplyNumProperty); }
            set { SetProperty(ApplyNumProperty, value); }
        }

        /// <summary>
        /// 实发数量
        /// </summary>
        [Label("实发数量")]
        public static readonly Property<global::System.Double> RealSendNumProperty =
            P<GenericMaterialBillDetailLine>.Register(e => e.RealSendNum);

        public global::System.Double RealSendNum
        {
            get { return GetProperty(RealSendNumProperty); }
            set { SetProperty(RealSendNumProperty, value); }
        }
        /// <summary>
        /// 优化数量
        /// </summary>
        [Label("优化数量")]
        public static readonly Property<global::System.Nullable<global::System.Double>> OptNumProperty =
            P<GenericMaterialBillDetailLine>.Register(e => e.OptNum);

        /// <summary>
        /// Nullable, so an unset optimized quantity stays null instead of reading as zero.
        /// </summary>
        public global::System.Nullable<global::System.Double> OptNum
        {
            get { return GetProperty(OptNumProperty); }
            set { SetProperty(OptNumProperty, value); }
        }
        /// <summary>
        /// 优化减板数
        /// </summary>
        [Label("优化减板数")]
        public static readonly Property<global::System.Nullable<global::System.Double>> OptExcludeNumProperty =
            P<GenericMaterialBillDetailLine>.Register(e => e.OptExcludeNum);

        /// <summary>
        /// Nullable like OptNum, so a missing count stays distinct from a count of zero.
        /// </summary>
        public global::System.Nullable<global::System.Double> OptExcludeNum
        {
            get { return GetProperty(OptExcludeNumProperty); }
            set { SetProperty(OptExcludeNumProperty, value); }
        }






        /// <summary>
        /// 批量任务码
        /// </summary>
        [Label("任务号")]
        public static readonly Property<global::System.String> BatchTaskCodeProperty =
            P<GenericMaterialBillDetailLine>.Register(e => e.BatchTaskCode);

        /// <summary>
        /// Free text with no format check here, and it pairs with BatchTaskSaw below, which holds a
        /// SAW file name.
        /// </summary>
        public global::System.String BatchTaskCode
        {
            get { return GetProperty(BatchTaskCodeProperty); }
            set { SetProperty(BatchTaskCodeProperty, value); }
        }




        /// <summary>
        /// 批量任务SAW文件名
        /// </summary>
        [Label("任务Saw")]
        public static readonly Property<global::System.String> BatchTaskSawProperty =
            P<GenericMaterialBillDetailLine>.Register(e => e.BatchTaskSaw);

        public global::System.String BatchTaskSaw
        {
            get { return GetProperty(BatchTaskSawProperty); }
            set { SetProperty(BatchTaskSawProperty, value); }
        }

    }
}
