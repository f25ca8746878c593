/*
 * Defines the persisted child entity for one failed serial number found while picking, plus its
 * table mapping. It uses the same managed-property pattern as the pick detail, with an inspector
 * reference and a parent reference to the pick bill. Defect ids, codes and descriptions are each
 * held as one joined string, while the API model IqcPickFailSnInfo carries them as lists. The
 * config leaves the joined codes and descriptions out of the table mapping, so of the three only
 * JoinDefectIds is stored in IQC_PICK_FAIL_SN.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Data;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Packages;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Services;
using CYVIVO.Resources.Employees;
using CYVIVO.MetaModel;

namespace CYVIVO.IQC.IqcPickBills
{
    /// <summary>
    /// 来料挑选不合格物料SN
    /// </summary>
    [ChildEntity]
    [DisplayMember(nameof(IqcPickFailSn.SN))]
    [Label("来料挑选不合格物料SN")]
    [Serializable]
    public class IqcPickFailSn : DataEntity
    {
        #region 属性

        /// <summary>
        /// 联合的缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<IqcPickFailSn>.Register(e => e.JoinDefectCodeDescriptions);
        /// <summary>
        /// Excluded from the table mapping, so a loaded entity gets no value for it from
        /// IQC_PICK_FAIL_SN.
        /// </summary>
        public string JoinDefectCodeDescriptions
        {
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }

        /// <summary>
        /// 联合的缺陷代码Ids
        /// </summary>
        [Label("缺陷代码ID集合")]
        [MaxLength(300)]
        public static readonly Property<string> JoinDefectIdsProperty = P<IqcPickFailSn>.Register(e => e.JoinDefectIds);
        /// <summary>
        /// Stored as one string, and MaxLength(300) caps its total length, which limits how many
        /// defect ids one SN can carry. The API model holds the same ids as a list of doubles.
        /// </summary>
        public string JoinDefectIds
        {
            get { return GetProperty(JoinDefectIdsProperty); }
            set { SetProperty(JoinDefectIdsProperty, value); }
        }

        /// <summary>
        /// 联合的缺陷代码Code
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<IqcPickFailSn>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// Excluded from the table mapping together with the descriptions, so it is not persisted.
        /// </summary>
        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }

        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SNProperty = P<IqcPickFailSn>.Register(e => e.SN);
        /// <summary>
        /// Serves as the display member. No rule here stops the same SN appearing twice under one
        /// bill.
        /// </summary>
        public string SN
        {
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<IqcPickFailSn>.Register(e => e.Qty);
        /// <summary>
        /// Non-nullable, so an unset value reads as 0, whereas IqcPickFailSnInfo.Qty is nullable.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<IqcPickFailSn>.Register(e => e.Remark);
        /// <summary>
        /// MaxLength(1000) is the attribute limit, while the config sizes the column at 3000.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 挑选次序
        /// </summary>
        [Label("挑选次序")]
        public static readonly Property<int> PickIndexProperty = P<IqcPickFailSn>.Register(e => e.PickIndex);
        /// <summary>
        /// Has the same name as IqcPickDetail.PickIndex, the ordinal of a picking round.
        /// </summary>
        public int PickIndex
        {
            get { return GetProperty(PickIndexProperty); }
            set { SetProperty(PickIndexProperty, value); }
        }

        /// <summary>
        /// 已发送
        /// </summary>
        [Label("是否已发送")]
        public static readonly Property<bool> IsSendedProperty = P<IqcPickFailSn>.Register(e => e.IsSended);
        /// <summary>
        /// Unlike IqcPickDetail.IsSended, it has no DefaultValue attribute.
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
        public static readonly IRefIdProperty InspectorIdProperty = P<IqcPickFailSn>.RegisterRefId(e => e.InspectorId, ReferenceType.Normal);
        /// <summary>
        /// ReferenceType.Normal makes the employee an ordinary reference; the id is read back with
        /// a cast to double.
        /// </summary>
        public double InspectorId
        {
            get { return (double)GetRefId(InspectorIdProperty); }
            set { SetRefId(InspectorIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<IqcPickFailSn>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 来料挑选单
        /// </summary>
        [Label("来料挑选单据")]
        public static readonly IRefIdProperty IqcPickBillIdProperty = P<IqcPickFailSn>.RegisterRefId(e => e.IqcPickBillId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent makes the pick bill the owner of this row, which matches the
        /// ChildEntity attribute.
        /// </summary>
        public double IqcPickBillId
        {
            get { return (double)GetRefId(IqcPickBillIdProperty); }
            set { SetRefId(IqcPickBillIdProperty, value); }
        }
        public static readonly RefEntityProperty<IqcPickBill> IqcPickBillProperty = P<IqcPickFailSn>.RegisterRef(e => e.IqcPickBill, IqcPickBillIdProperty);
        public IqcPickBill IqcPickBill
        {
            get { return GetRefEntity(IqcPickBillProperty); }
            set { SetRefEntity(IqcPickBillProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 配置【来料挑选不合格物料SN】
    /// </summary>
    class IqcPickFailSnConfig : EntityConfig<IqcPickFailSn>
    {
        protected override void ConfigMeta()
        {
            // Maps every property to IQC_PICK_FAIL_SN except the joined defect codes and
            // descriptions, so those two have no columns.
            Meta.MapTable("IQC_PICK_FAIL_SN").MapAllPropertiesExcept(IqcPickFailSn.JoinDefectCodesProperty,IqcPickFailSn.JoinDefectCodeDescriptionsProperty);
            // The Remark column is sized at 3000, separately from the attribute limit of 1000.
            Meta.Property(IqcPickFailSn.RemarkProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
        }
    }
}
