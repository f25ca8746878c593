/*
 * Defines the test-value child entity recorded under a sampling-inspection bill detail, plus its
 * table mapping. The value holds a weak reference to its parent detail by id, exposes that id
 * again as the read-only DetailId required by TestValueBase, and reads item name, inspection basis
 * and test tool through the parent as view properties. QuaVal stores a qualified-mode outcome, and
 * the config maps every property to a single table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.SamplingInspBills
{
    /// <summary>
    /// SamplingInspVal 测试值
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("PQC抽检测试值")]
    [DisplayMember(nameof(CheckValue))]
    public class SamplingInspVal : TestValueBase
    {
        #region 引用属性
        #region SamplingInspBillDetailId
        /// <summary>
        /// SamplingInspBillDetailId-抽检单单据明细ID
        /// </summary>
        [Label("抽检单明细")]
        public static readonly IRefIdProperty SamplingInspBillDetailIdProperty = P<SamplingInspVal>.RegisterRefId<double>(e => e.SamplingInspBillDetailId,ReferenceType.WEAK_REFERENCE);
        /// <summary>
        /// SamplingInspBillDetailId-抽检单单据明细ID
        /// </summary>
        public double SamplingInspBillDetailId
        {
            // The stored id is read back as an object and cast to double, matching the double
            // registered for this reference.
            get { return (double)GetRefId(SamplingInspBillDetailIdProperty); }
            set { SetRefId(SamplingInspBillDetailIdProperty, value); }
        }

        /// <summary>
        /// 抽检单单据明细
        /// </summary>
        public static readonly RefEntityProperty<SamplingInspBillDetail> SamplingInspBillDetailProperty =
        P<SamplingInspVal>.RegisterRef(e => e.SamplingInspBillDetail, SamplingInspBillDetailIdProperty);
        /// <summary>
        /// 抽检单单据明细PQCSamplingInspBillDetail
        /// </summary>
        public SamplingInspBillDetail SamplingInspBillDetail
        {
            get { return GetRefEntity<SamplingInspBillDetail>(SamplingInspBillDetailProperty); }
            set { SetRefEntity(SamplingInspBillDetailProperty, value); }
        }
        #endregion
        #endregion

        #region DetailId
        /// <summary>
        /// 父明细ID
        /// </summary>
        [Label("父明细ID")]
        public static readonly Property<double> DetailIdProperty = P<SamplingInspVal>.RegisterReadOnly(e => e.DetailId,
            e => e.GetDetailId(), SamplingInspBillDetailIdProperty);

        /// <summary>
        /// 父明细ID
        /// </summary>
        public override double DetailId
        {
            // Overrides the base DetailId so shared test-value code can reach the parent id
            // without knowing about sampling details.
            get { return GetProperty(DetailIdProperty); }
        }

        /// <summary>
        /// 返回父明细ID
        /// </summary>
        private double GetDetailId()
        {
            // Returns the same value as SamplingInspBillDetailId.
            return SamplingInspBillDetailId;
        }

        #endregion

        #region InspectItemName InspectionBasisProperty TestToolProperty
        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> InspectItemNameProperty = P<SamplingInspVal>.RegisterView(e => e.InspectItemName,p=>p.SamplingInspBillDetail.InspectItemName);
        /// <summary>
        /// 检验项目
        /// </summary>
        public string InspectItemName
        {
            get { return GetProperty(InspectItemNameProperty); }
        }
        /// <summary>
        /// 检验依据
        /// </summary>
        [Label("检验依据")]
        public static readonly Property<string> InspectionBasisProperty = P<SamplingInspVal>.RegisterView(e => e.InspectionBasis, p => p.SamplingInspBillDetail.InspectionBasis);
        /// <summary>
        /// 检验依据
        /// </summary>
        public string InspectionBasis
        {
            get { return GetProperty(InspectionBasisProperty); }
        }
        /// <summary>
        /// 检验工具
        /// </summary>
        [Label("检验工具")]
        public static readonly Property<string> TestToolProperty = P<SamplingInspVal>.RegisterView(e => e.TestTool, p => p.SamplingInspBillDetail.TestTool);
        /// <summary>
        /// 检验工具
        /// </summary>
        public string TestTool
        {
            get { return GetProperty(TestToolProperty); }
        }
        #endregion

        #region QuaVal
        /// <summary>
        /// 测试值
        /// </summary>
        [Label("测试值")]
        public static readonly Property<QualifiedMode?> QuaValProperty = P<SamplingInspVal>.Register(e => e.QuaVal);
        /// <summary>
        /// 测试值
        /// </summary>
        public QualifiedMode? QuaVal
        {
            get { return GetProperty(QuaValProperty); }
            set { SetProperty(QuaValProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// SamplingInspValConfig
    /// </summary>
    class SamplingInspValConfig : EntityConfig<SamplingInspVal>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to a PQC_SAMPL_INSP_VAL column.
            this.Meta.MapTable("PQC_SAMPL_INSP_VAL").MapAllProperties();
            // Phantom (soft-delete) handling is turned off for this entity.
            this.Meta.DisablePhantoms();
        }
    }
}
