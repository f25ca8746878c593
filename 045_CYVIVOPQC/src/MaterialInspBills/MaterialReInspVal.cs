/*
 * Holds one measured value recorded under a re-inspection detail of a material inspection bill,
 * stored in table PQC_MATE_RE_VAL. Each row is a child of MaterialReInspectDetail through the
 * parent-type reference ReInspectDetailId. The inherited DetailId is redefined to read that same
 * id, so code working against TestValueBase can find the owning detail without knowing this type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.MaterialInspBills
{
    #region MaterialReInspVal
	/// <summary>
	/// PQC_MATE_RE_VAL, 测试值, 生产原料检验-复测明细-测试值
	/// </summary>
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.Label("生产原料检验-复测明细-测试值")]
    [CYVIVO.ObjectModel.DisplayMember(nameof(Index))]
    public class MaterialReInspVal : TestValueBase
    {
        #region Properties
        /// <summary>
        /// 复测明细ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("复测明细")]
        public static readonly IRefIdProperty ReInspectDetailIdProperty = P<MaterialReInspVal>.RegisterRefId<double>(e => e.ReInspectDetailId, ReferenceType.Parent);

        /// <summary>
        /// 复测明细ID, 复测明细
        /// </summary>
        public double ReInspectDetailId
        {
            // Not nullable: every value row must belong to a re-inspection detail.
            get { return GetRefId(ReInspectDetailIdProperty); }
            set { SetRefId(ReInspectDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<MaterialReInspectDetail> ReInspectDetailProperty = P<MaterialReInspVal>.RegisterRef<MaterialReInspectDetail>(e => e.ReInspectDetail, ReInspectDetailIdProperty);

        /// <summary>
        /// 复测明细
        /// </summary>
        public MaterialReInspectDetail ReInspectDetail
        {
            // Resolved from ReInspectDetailId through the paired reference property.
            get { return GetRefEntity(ReInspectDetailProperty); }
            set { SetRefEntity(ReInspectDetailProperty, value); }
        }

        /// <summary>
        /// 父明细ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("父明细ID")]
        public new static readonly Property<double> DetailIdProperty = P<MaterialReInspVal>.RegisterReadOnly(e => e.DetailId, e => e.GetDetailId(), new IManagedProperty[] { ReInspectDetailIdProperty });

        /// <summary>
        /// 父明细ID
        /// </summary>
        public override double DetailId { get { return GetProperty(DetailIdProperty); } }

        /// <summary>
        /// Backs the read-only DetailIdProperty, which is declared as depending on
        /// ReInspectDetailIdProperty, so DetailId follows any change to the parent id. For example,
        /// a row with ReInspectDetailId 42 reports DetailId 42.
        /// </summary>
        double GetDetailId()
        {
            return this.ReInspectDetailId;
        }
        #endregion
    }
    #endregion

    #region MaterialReInspValConfig
    internal class MaterialReInspValConfig: EntityConfig<MaterialReInspVal>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_MATE_RE_VAL")
                .MapAllProperties();
            Meta.DisablePhantoms();
        }
    }
    #endregion
}
