/*
 * Defines the stored test value recorded under an incoming-inspection bill detail, mapped to table
 * IQC_INSP_VAL. Each value holds a lazy reference id to its parent detail. It exposes that id
 * again as the read-only DetailId, which TestValueBase code can read without knowing the concrete
 * parent type.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using System;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验单明细检验值
    /// </summary>
    [ChildEntity]
    [DisplayMember("Index")]
    [Label("测试值")]
    [Serializable]
    public class IqcValue : TestValueBase
    {
        #region Property
        /// <summary>
        /// 来料检验单明细id
        /// </summary>
        [Label("来料检验单明细")]
        public static readonly IRefIdProperty IqcBillDetailIdProperty = P<IqcValue>.RegisterRefId(e => e.IqcBillDetailId, ReferenceType.Lazy);

        /// <summary>
        /// 来料检验单明细id
        /// </summary>
        public double IqcBillDetailId
        {
            // The nullable reference id is stored through the managed property and cast to double
            // for callers.
            get { return (double)GetRefNullableId(IqcBillDetailIdProperty); }
            set { SetRefNullableId(IqcBillDetailIdProperty, value); }
        }
        
        /// <summary>
        /// 来料检验单明细
        /// </summary>
        public static readonly RefEntityProperty<IqcBillDetail> IqcBillDetailProperty = P<IqcValue>.RegisterRef(e => e.IqcBillDetail, IqcBillDetailIdProperty);

        /// <summary>
        /// 来料检验单明细
        /// </summary>
        public IqcBillDetail IqcBillDetail
        {
            get { return GetRefEntity(IqcBillDetailProperty); }
            set { SetRefEntity(IqcBillDetailProperty, value); }
        }

        /// <summary>
        /// 父明细ID
        /// </summary>
        [Label("父明细ID")]
        public static readonly Property<double> DetailIdProperty = P<IqcValue>.RegisterReadOnly(e => e.DetailId, e=>e.GetDetailId(), IqcBillDetailIdProperty);

        /// <summary>
        /// 返回父ID
        /// </summary>
        /// <returns></returns>
        private double GetDetailId()
        {
            // Supplies the computed value of DetailIdProperty. The property is registered as
            // depending on IqcBillDetailIdProperty, so DetailId follows that property instead of
            // holding its own value.
            return this.IqcBillDetailId;
        }

        /// <summary>
        /// 父Id
        /// </summary>
        public override double DetailId
        {
            // Overrides the base DetailId by reading the computed property, so base-class logic
            // sees the parent detail's id.
            get { return this.GetProperty(DetailIdProperty); }
        }
        #endregion
    }

    internal class IqcValueConfig : EntityConfig<IqcValue>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including the parent reference id, is mapped to a column
            // of IQC_INSP_VAL.
            Meta.MapTable("IQC_INSP_VAL").MapAllProperties();
            Meta.DisablePhantoms();
        }
    }
}
