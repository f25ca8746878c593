/*
 * Defines the output detail, a child entity of InventoryProcess. Each of its values lives in a
 * managed property registered through P<OutputDetail> and is read or written by
 * GetProperty/SetProperty. It carries twelve lot attributes, LotAtt01 to LotAtt12, each with a
 * matching InputType? setting (IsProductDate, IsInvalidDate, IsCollectDate, IsProductBatch,
 * IsBatchArr05 to IsBatchArr12). It also holds shelf life and its unit, a remaining planned
 * quantity and a batch flag. The parent is linked by a master reference id and a reference entity
 * property, and PlanQty, ProcessType and InventoryProcessNo are view properties that take their
 * values from that parent through the reference.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using CYVIVO.WMS.Enums;
using CYVIVO.WorkFlow.Base;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 成品明细
    /// </summary>
    [Serializable]
    [ChildEntity()]
    [Label("产出明细")]
    public class OutputDetail : ProcessBaseDetail
    {
        /// <summary>
        /// 明细来源类型
        /// </summary>
        public const string LabelSourceType = "InventoryProcess";
        /// <summary>
        /// 生产日期 Property
        /// </summary> 
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<OutputDetail>.Register(e => e.LotAtt01);

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? LotAtt01
        {
            // Returns the value stored under LotAtt01Property, the production date; because the
            // type is DateTime?, an unset date reads back as null.
            get { return GetProperty(LotAtt01Property); }
            // Writes through the managed property rather than a field; this class declares no
            // backing field for any of its values.
            set { this.SetProperty(LotAtt01Property, value); }
        }
        /// <summary>
        /// 失效日期 Property
        /// </summary> 
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<OutputDetail>.Register(e => e.LotAtt02);

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? LotAtt02
        {
            // Expiry date. Like LotAtt01 and LotAtt03 it is nullable, so "no date" is null rather
            // than a default DateTime.
            get { return GetProperty(LotAtt02Property); }
            set { this.SetProperty(LotAtt02Property, value); }
        }
        /// <summary>
        /// 收货日期 Property
        /// </summary> 
        [Label("收货日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<OutputDetail>.Register(e => e.LotAtt03);

        /// <summary>
        /// 收货日期
        /// </summary>
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { this.SetProperty(LotAtt03Property, value); }
        }
        /// <summary>
        /// 生产批次 Property
        /// </summary> 
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<OutputDetail>.Register(e => e.LotAtt04);

        /// <summary>
        /// 生产批次
        /// </summary>
        public string LotAtt04
        {
            // The 80-character limit on the production batch comes from MaxLength on
            // LotAtt04Property; this setter itself stores whatever string is passed in.
            get { return GetProperty(LotAtt04Property); }
            set { this.SetProperty(LotAtt04Property, value); }
        }
        /// <summary>
        /// 批次属性05 Property
        /// </summary> 
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<OutputDetail>.Register(e => e.LotAtt05);

        /// <summary>
        /// 批次属性05
        /// </summary>
        public decimal? LotAtt05
        {
            // LotAtt05 is the only numeric lot attribute; decimal? keeps "no value" (null) apart
            // from 0.
            get { return GetProperty(LotAtt05Property); }
            set { this.SetProperty(LotAtt05Property, value); }
        }
        /// <summary>
        /// 批次属性06 Property
        /// </summary> 
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<OutputDetail>.Register(e => e.LotAtt06);

        /// <summary>
        /// 批次属性06
        /// </summary>
        public string LotAtt06
        {
            // LotAtt06, like LotAtt11, has no MaxLength attribute, whereas LotAtt04 and LotAtt07
            // to LotAtt10 are declared with a limit of 80.
            get { return GetProperty(LotAtt06Property); }
            set { this.SetProperty(LotAtt06Property, value); }
        }
        /// <summary>
        /// 批次属性07 Property
        /// </summary> 
        [Label("批次属性07")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<OutputDetail>.Register(e => e.LotAtt07);

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { this.SetProperty(LotAtt07Property, value); }
        }
        /// <summary>
        /// 批次属性08 Property
        /// </summary> 
        [Label("批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<OutputDetail>.Register(e => e.LotAtt08);

        /// <summary>
        /// 批次属性08
        /// </summary>
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { this.SetProperty(LotAtt08Property, value); }
        }
        /// <summary>
        /// 批次属性09 Property
        /// </summary> 
        [Label("批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<OutputDetail>.Register(e => e.LotAtt09);

        /// <summary>
        /// 批次属性09
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { this.SetProperty(LotAtt09Property, value); }
        }
        /// <summary>
        /// 批次属性10 Property
        /// </summary> 
        [Label("批次属性10")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt10Property = P<OutputDetail>.Register(e => e.LotAtt10);

        /// <summary>
        /// 批次属性10
        /// </summary>
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
            set { this.SetProperty(LotAtt10Property, value); }
        }
        /// <summary>
        /// 批次属性11 Property
        /// </summary> 
        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<OutputDetail>.Register(e => e.LotAtt11);

        /// <summary>
        /// 批次属性11
        /// </summary>
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
            set { this.SetProperty(LotAtt11Property, value); }
        }
        /// <summary>
        /// 批次属性12 Property
        /// </summary> 
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<OutputDetail>.Register(e => e.LotAtt12);

        /// <summary>
        /// 批次属性12
        /// </summary>
        public DateTime? LotAtt12
        {
            // LotAtt12 is the fourth date-typed lot attribute, alongside LotAtt01 to LotAtt03.
            get { return GetProperty(LotAtt12Property); }
            set { this.SetProperty(LotAtt12Property, value); }
        }
        /// <summary>
        /// 剩余计划数 Property
        /// </summary> 
        [Label("剩余计划数")]
        public static readonly Property<decimal?> LessQtyProperty = P<OutputDetail>.Register(e => e.LessQty);

        /// <summary>
        /// 剩余计划数
        /// </summary>
        public decimal? LessQty
        {
            // Remaining planned quantity. Null (not set) stays distinct from 0 (nothing
            // remaining).
            get { return GetProperty(LessQtyProperty); }
            set { this.SetProperty(LessQtyProperty, value); }
        }
        /// <summary>
        /// Unlike the lot attributes, the InputType? settings are registered without a Label. Per
        /// its doc comment, this one governs LotAtt01, the production date.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<OutputDetail>.Register(e => e.IsProductDate);



        /// <summary>
        /// 是否启用生产日期
        /// </summary>
        public InputType? IsProductDate
        {
            // Null means no InputType was chosen, which is distinct from every enum value.
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        /// <summary>
        /// Setting for LotAtt02, the expiry date. It follows the same get/set pattern as the other
        /// settings.
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<OutputDetail>.Register(e => e.IsInvalidDate);





        /// <summary>
        /// 是否启用失效日期
        /// </summary>
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        /// <summary>
        /// Setting for LotAtt03, the receipt date.
        /// </summary>
        public static readonly Property<InputType?> IsCollectDateProperty = P<OutputDetail>.Register(e => e.IsCollectDate);





        /// <summary>
        /// 是否启用收货日期
        /// </summary>
        public InputType? IsCollectDate
        {
            get { return GetProperty(IsCollectDateProperty); }
            set { SetProperty(IsCollectDateProperty, value); }
        }

        /// <summary>
        /// Setting for LotAtt04, the production batch. After this one, IsBatchArr05 to IsBatchArr12
        /// pair with LotAtt05 to LotAtt12 by number.
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<OutputDetail>.Register(e => e.IsProductBatch);






        /// <summary>
        /// 是否启用生产批次
        /// </summary>
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }
        /// <summary>
        /// Pairs with LotAtt05, the decimal lot attribute.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<OutputDetail>.Register(e => e.IsBatchArr05);




        /// <summary>
        /// 是否启用批次属性05
        /// </summary>
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr06Property = P<OutputDetail>.Register(e => e.IsBatchArr06);





        /// <summary>
        /// 是否启用批次属性06
        /// </summary>
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr07Property = P<OutputDetail>.Register(e => e.IsBatchArr07);






        /// <summary>
        /// 是否启用批次属性07
        /// </summary>
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr08Property = P<OutputDetail>.Register(e => e.IsBatchArr08);






        /// <summary>
        /// 是否启用批次属性08
        /// </summary>
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr09Property = P<OutputDetail>.Register(e => e.IsBatchArr09);






        /// <summary>
        /// 是否启用批次属性09
        /// </summary>
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr10Property = P<OutputDetail>.Register(e => e.IsBatchArr10);






        /// <summary>
        /// 是否启用批次属性10
        /// </summary>
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr11Property = P<OutputDetail>.Register(e => e.IsBatchArr11);



        /// <summary>
        /// 是否启用批次属性11
        /// </summary>
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        /// <summary>
        /// Last of the twelve settings; it pairs with LotAtt12.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr12Property = P<OutputDetail>.Register(e => e.IsBatchArr12);


        /// <summary>
        /// 是否启用批次属性12
        /// </summary>
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }




        /// <summary>
        /// 保质期 Property
        /// </summary> 
        [Label("保质期")]
        [MinValue(0)]
        public static readonly Property<decimal?> ShelfLifeProperty = P<OutputDetail>.Register(e => e.ShelfLife);

        /// <summary>
        /// 保质期
        /// </summary>
        public decimal? ShelfLife
        {
            // Shelf life length, registered with MinValue(0), so negative values fall outside the
            // declared range. The number is read together with ShelfLifeUnit: the same 12 means a
            // different span under each unit value.
            get { return GetProperty(ShelfLifeProperty); }
            set { this.SetProperty(ShelfLifeProperty, value); }
        }
        /// <summary>
        /// 保质期单位 Property
        /// </summary> 
        [Label("保质期单位")]
        public static readonly Property<ShelfLifeUnitEnum> ShelfLifeUnitProperty = P<OutputDetail>.Register(e => e.ShelfLifeUnit);

        /// <summary>
        /// 保质期单位
        /// </summary>
        public ShelfLifeUnitEnum ShelfLifeUnit
        {
            // Unlike ShelfLife this is non-nullable, so a unit value is always present even when
            // ShelfLife is null.
            get { return GetProperty(ShelfLifeUnitProperty); }
            set { this.SetProperty(ShelfLifeUnitProperty, value); }
        }
        /// <summary>
        /// 加工单号 Property
        /// </summary> 
        [Label("库内加工")]
        public static readonly IRefIdProperty InventoryProcessIdProperty = P<OutputDetail>.RegisterRefId(e => e.InventoryProcessId, referenceType: ReferenceType.Master);

        /// <summary>
        /// 关联Id
        /// </summary>
        public double InventoryProcessId { get { return (double)GetRefId(InventoryProcessIdProperty); } set { SetRefId(InventoryProcessIdProperty, value); } }


        /// <summary>
        /// Built on InventoryProcessIdProperty, so the InventoryProcess object and
        /// InventoryProcessId refer to the same parent. The id side is registered with
        /// ReferenceType.Master, which matches the ChildEntity attribute on this class.
        /// </summary>
        public static readonly RefEntityProperty<InventoryProcess> InventoryProcessProperty = P<OutputDetail>.RegisterRef(e => e.InventoryProcess, InventoryProcessIdProperty);


        /// <summary>
        /// 关联实体对象
        /// </summary>
        public InventoryProcess InventoryProcess { get { return GetRefEntity(InventoryProcessProperty); } set { SetRefEntity(InventoryProcessProperty, value); } }

        /// <summary>
        /// 计划数量属性
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<OutputDetail>.RegisterView(
            r => r.PlanQty,
            p => p.InventoryProcess.PlanQty
        );
        /// <summary>
        /// 计划数量-主表
        /// </summary>
        public decimal PlanQty
        {
            // Registered as a view of p.InventoryProcess.PlanQty, so the value is the parent's
            // planned quantity reached through the reference. The pre-save check requires that
            // quantity to be above 0.
            get { return GetProperty(PlanQtyProperty); }
            // Has a setter, unlike InventoryProcessNo, even though the value is defined by the
            // parent.
            set { SetProperty(PlanQtyProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<ProcessType> ProcessTypeProperty = P<OutputDetail>.RegisterView(
            r => r.ProcessType,
            r => r.InventoryProcess.ProcessType);
        /// <summary>
        /// 单据类型-主表
        /// </summary>
        public ProcessType ProcessType
        {
            // View of the parent's ProcessType. For Stack and Dismantle, the parent must have a
            // process scheme before it can be saved.
            get { return GetProperty(ProcessTypeProperty); }
            set { SetProperty(ProcessTypeProperty, value); }
        }

        /// <summary>
        /// 加工单号属性
        /// </summary>
        [Label("加工单号")]
        public static readonly Property<string> InventoryProcessNoProperty = P<OutputDetail>.RegisterView(
            r => r.InventoryProcessNo,
            p => p.InventoryProcess.No);
        /// <summary>
        /// 加工单号-主表
        /// </summary>
        public string InventoryProcessNo
        {
            // Getter only: the document number is read from the parent's No through the reference
            // and cannot be assigned here.
            get { return GetProperty(InventoryProcessNoProperty); }
        }

        /// <summary>
        /// 是否批次管理
        /// </summary>
        [Label("批次管理")]
        public static readonly Property<bool> IsBatchProperty = P<OutputDetail>.Register(c => c.IsBatch);

        /// <summary>
        /// 是否批次管理
        /// </summary>
        public bool IsBatch
        {
            // Plain bool, so unlike the InputType? settings it has no unset state; the detail is
            // either batch-managed or not.
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }
    }
}
