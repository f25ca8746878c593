/*
 * Child entity for one test value recorded under a patrol inspection bill detail line, extending
 * TestValueBase. It stores the parent detail as an id plus an entity reference. It also exposes
 * DetailId as a read-only computed property that returns that same id, overriding the base class
 * member. Rows map to PQC_PATROL_INSP_VAL with phantoms disabled.
 */
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Utils;
using System;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 巡检单下行的检验值表
    /// </summary>
    [Label("巡检测试值")]
    [DisplayMember("Index")]
    [Serializable]
    [ChildEntity]
    public class PatrolInspVal : TestValueBase
    {
        #region DetailId

        /// <summary>
        /// 巡检单明细ID
        /// </summary>
        [Label("巡检单明细")]
        public static readonly IRefIdProperty PatrolInspBillDetailIdProperty = P<PatrolInspVal>.RegisterRefId(e => e.PatrolInspBillDetailId, ReferenceType.Parent);
        /// <summary>
        /// The untyped ref id is cast to double. ReferenceType.Parent makes the detail line this
        /// value's owner.
        /// </summary>
        public double PatrolInspBillDetailId
        {
            get
            {
                return (double)this.GetRefId(PatrolInspBillDetailIdProperty);
            }
            set
            {
                this.SetRefId(PatrolInspBillDetailIdProperty, value);
            }
        }
        #endregion

        #region PatrolInspBillDetail

        /// <summary>
        /// The detail entity is resolved through PatrolInspBillDetailIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<PatrolInspBillDetail> PatrolInspBillDetailProperty = P<PatrolInspVal>.RegisterRef(e => e.PatrolInspBillDetail, PatrolInspBillDetailIdProperty);
        public PatrolInspBillDetail PatrolInspBillDetail
        {
            get
            {
                return this.GetRefEntity(PatrolInspBillDetailProperty);
            }
            set
            {
                this.SetRefEntity(PatrolInspBillDetailProperty, value);
            }
        }
        #endregion

        #region DetailId

        /// <summary>
        /// 父明细ID
        /// </summary>
        [Label("父明细ID")]
        public readonly static Property<double> DetailIdProperty = P<PatrolInspVal>.RegisterReadOnly(e => e.DetailId,
            e => e.GetDetailId(), PatrolInspBillDetailIdProperty);
        /// <summary>
        /// There is no setter. The value comes from GetDetailId through the read-only registration,
        /// which is also handed PatrolInspBillDetailIdProperty, the one value GetDetailId reads.
        /// </summary>
        public override double DetailId
        {
            get
            {
                return this.GetProperty(DetailIdProperty);
            }
        }

        /// <summary>
        /// Returns the parent ref id unchanged, so DetailId always equals PatrolInspBillDetailId.
        /// </summary>
        private double GetDetailId()
        {
            return this.PatrolInspBillDetailId;
        }
        #endregion
    }

    /// <summary>
    /// 巡检单下行的检验值表配置
    /// </summary>
    class PatrolInspValConfig : EntityConfig<PatrolInspVal>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PQC_PATROL_INSP_VAL").MapAllProperties();
            // Phantoms are disabled, unlike the defect picture, process link and work order link
            // tables, which enable them.
            this.Meta.DisablePhantoms();
        }
    }
}
