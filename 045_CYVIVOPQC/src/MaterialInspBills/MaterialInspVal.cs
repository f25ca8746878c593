/*
 * Child entity holding one test value of a material inspection bill detail. It stores the parent
 * detail id as a parent reference, exposes it again through a read-only DetailId computed from
 * that reference, and gives access to the parent detail entity itself. MaterialInspValConfig maps
 * the entity onto the PQC_MATE_INSP_VAL table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.QMS.Common;
using CYVIVO.ObjectModel;
 
namespace CYVIVO.PQC.MaterialInspBills
{
    /// <summary>
    /// 检验单明细测试值.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Index")]
    [Label("生产原料检验测试值")]
    public class MaterialInspVal:TestValueBase{
        #region 关系属性
        /// <summary>
        ///所属检验单明细ID.
        /// </summary>
        [Label("检验明细")]
        public static readonly IRefIdProperty MaterialInspBillDetailIdProperty = P<MaterialInspVal>.RegisterRefId(e => e.MaterialInspBillDetailId,ReferenceType.Parent);

        public double MaterialInspBillDetailId {
            get {
                // The stored reference id is cast to double.
                return (double)this.GetRefId(MaterialInspBillDetailIdProperty);
            }
            set {
                this.SetRefId(MaterialInspBillDetailIdProperty, value);
            }
        }

        /// <summary>
        ///所属检验单明细ID.
        /// </summary>
        [Label("父明细ID")]
        public static readonly Property<double> DetailIdProperty = P<MaterialInspVal>.RegisterReadOnly(e => e.DetailId, e => e.GetDetailId(), MaterialInspBillDetailIdProperty);
        /// <summary>
        /// Registered with a dependency on MaterialInspBillDetailIdProperty, so its value is
        /// recomputed from the parent id through GetDetailId.
        /// </summary>
        public override double DetailId {
            get { return GetProperty(DetailIdProperty); }
        }

        #region private
        private double GetDetailId()
        {
            return MaterialInspBillDetailId;
        }

        #endregion

        /// <summary>
        ///所属检验单明细
        /// </summary>
        public static readonly RefEntityProperty<MaterialInspBillDetail> MaterialInspBillDetailProperty
            = P<MaterialInspVal>.RegisterRef(e => e.MaterialInspBillDetail, MaterialInspBillDetailIdProperty);
        /// <summary>
        /// Reads and writes go through the same reference as MaterialInspBillDetailId.
        /// </summary>
        public MaterialInspBillDetail MaterialInspBillDetail {
            get { return this.GetRefEntity(MaterialInspBillDetailProperty); }
            set { this.SetRefEntity(MaterialInspBillDetailProperty, value); }
        }
        #endregion
    }

    internal class MaterialInspValConfig : EntityConfig<MaterialInspVal>
    {
        protected override void ConfigMeta()
        {
            // Every registered property of the entity is mapped into this one table.
            this.Meta.MapTable("PQC_MATE_INSP_VAL").MapAllProperties();
            this.Meta.DisablePhantoms();
        }
    }
}
