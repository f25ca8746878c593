/*
 * Defines the persisted child entity for one picking round under an incoming pick bill, plus its
 * table mapping. Each value is a managed property registered through P<IqcPickDetail> and read or
 * written with GetProperty/SetProperty, not a backing field. The inspector and the owning bill are
 * each a pair: an id property, and an entity property registered against that id.
 * IqcPickDetailConfig maps every property to IQC_PICK_DTL, sizes the Remark column and enables
 * phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Data;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Resources.Employees;
using System;
using CYVIVO.Packages;
using CYVIVO.WorkFlow.Base;
using CYVIVO.MetaModel;

namespace CYVIVO.IQC.IqcPickBills
{
    /// <summary>
    /// 来料挑选明细
    /// </summary>
    [ChildEntity]
    [DisplayMember(nameof(IqcPickDetail.PickIndex))]
    [Label("挑选明细")]
    [Serializable]
    public class IqcPickDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// 挑选次序
        /// </summary>
        [Label("挑选次序")]
        public static readonly Property<int> PickIndexProperty = P<IqcPickDetail>.Register(e => e.PickIndex);
        /// <summary>
        /// Ordinal of this picking round within its bill. IqcPickFailSn carries a property with the
        /// same name.
        /// </summary>
        public int PickIndex
        {
            get { return GetProperty(PickIndexProperty); }
            set { SetProperty(PickIndexProperty, value); }
        }

        /// <summary>
        /// 挑选数量
        /// </summary>
        [Label("挑选数量")]
        public static readonly Property<decimal> PickQtyProperty = P<IqcPickDetail>.Register(e => e.PickQty);
        /// <summary>
        /// Non-nullable, so an unset value reads as 0. The API model IqcPickDetailInfo names this
        /// PickedQty and makes it nullable, so mapping between the two cannot rely on matching
        /// names.
        /// </summary>
        public decimal PickQty
        {
            get { return GetProperty(PickQtyProperty); }
            set { SetProperty(PickQtyProperty, value); }
        }

        /// <summary>
        /// 合格数量
        /// </summary>
        [Label("合格数量")]
        public static readonly Property<decimal> PassQtyProperty = P<IqcPickDetail>.Register(e => e.PassQty);
        /// <summary>
        /// Stored on its own; nothing in this entity requires PassQty plus FailQty to equal
        /// PickQty.
        /// </summary>
        public decimal PassQty
        {
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        /// 不良数量
        /// </summary>
        [Label("不良数量")]
        public static readonly Property<decimal> FailQtyProperty = P<IqcPickDetail>.Register(e => e.FailQty);
        public decimal FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { SetProperty(FailQtyProperty, value); }
        }

        /// <summary>
        /// 挑选工时
        /// </summary>
        [Label("挑选工时")]
        public static readonly Property<decimal?> PickHoursProperty = P<IqcPickDetail>.Register(e => e.PickHours);
        /// <summary>
        /// Nullable, so "no hours recorded" stays distinct from 0 hours.
        /// </summary>
        public decimal? PickHours
        {
            get { return GetProperty(PickHoursProperty); }
            set { SetProperty(PickHoursProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<IqcPickDetail>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 挑选时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> PickTimeProperty = P<IqcPickDetail>.Register(e => e.PickTime);
        /// <summary>
        /// Nullable; null means no time was recorded for this round.
        /// </summary>
        public DateTime? PickTime
        {
            get { return GetProperty(PickTimeProperty); }
            set { SetProperty(PickTimeProperty, value); }
        }

        /// <summary>
        /// 已发送
        /// </summary>
        [Label("是否已发送")]
        [System.ComponentModel.DefaultValue(false)]
        public static readonly Property<bool> IsSendedProperty = P<IqcPickDetail>.Register(e => e.IsSended);
        /// <summary>
        /// The DefaultValue attribute starts the flag at false; the matching flag on IqcPickFailSn
        /// has no such attribute.
        /// </summary>
        public bool IsSended
        {
            get { return GetProperty(IsSendedProperty); }
            set { SetProperty(IsSendedProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<IqcPickDetail>.RegisterRefId(e => e.InspectorId, ReferenceType.Normal);
        /// <summary>
        /// The reference id is read back with a cast to double. ReferenceType.Normal makes the
        /// employee an ordinary reference, not an owner.
        /// </summary>
        public double InspectorId
        {
            get { return (double)GetRefId(InspectorIdProperty); }
            set { SetRefId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// Registered against InspectorIdProperty, so this employee entity and InspectorId describe
        /// the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<IqcPickDetail>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 来料挑选单
        /// </summary>
        [Label("来料挑选单据")]
        public static readonly IRefIdProperty IqcPickBillIdProperty = P<IqcPickDetail>.RegisterRefId(e => e.IqcPickBillId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent makes the pick bill the owner of this row, which matches the
        /// ChildEntity attribute; this id holds the key of that bill.
        /// </summary>
        public double IqcPickBillId
        {
            get { return (double)GetRefId(IqcPickBillIdProperty); }
            set { SetRefId(IqcPickBillIdProperty, value); }
        }
        public static readonly RefEntityProperty<IqcPickBill> IqcPickBillProperty = P<IqcPickDetail>.RegisterRef(e => e.IqcPickBill, IqcPickBillIdProperty);
        public IqcPickBill IqcPickBill
        {
            get { return GetRefEntity(IqcPickBillProperty); }
            set { SetRefEntity(IqcPickBillProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 配置【来料挑选明细】
    /// </summary>
    class IqcPickDetailConfig : EntityConfig<IqcPickDetail>
    {
        protected override void ConfigMeta()
        {
            // Every registered property of the entity becomes a column of IQC_PICK_DTL.
            Meta.MapTable("IQC_PICK_DTL").MapAllProperties();

            // The Remark column is sized at 3000, separately from the MaxLength(1000) attribute on
            // RemarkProperty.
            Meta.Property(IqcPickDetail.RemarkProperty).ColumnMeta.HasLength(3000);

            Meta.EnablePhantoms();
        }
    }
}
