/*
 * Represents one recorded test value under a resident inspection bill detail, stored in table
 * IQC_RESIDE_VAL. Its only stored link declared here is the parent detail id, and DetailId mirrors
 * that id as a read-only computed value. The other properties are read-only views. They take
 * inspection item, technical requirement, sample count and remark from the parent detail, and a
 * description from the value's defect. Reading those views therefore depends on the parent detail
 * and the defect references resolving.
 */
using Newtonsoft.Json;
using CYVIVO.CSM.Suppliers;
using CYVIVO.EventMessages.WorkFlows;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC.IqcSupplierShipBills;
using CYVIVO.IQC.ResidentBills.WorkFlows;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base.Common;
using System;
using System.Diagnostics;
using CYVIVO.Core.Common;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Core;
using CYVIVO.DataAuth;
using CYVIVO.Data;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 描述了驻厂检验值的类。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(Index))]
    [Label("驻厂检验值")]
    public class ResidentValue : TestValueBase
    {
        #region 属性

        #region 驻厂检验单明细Id
        /// <summary>
        /// 驻厂检验单明细Id的属性定义。
        /// </summary>
        [Label("驻厂检验单明细")]
        public static readonly IRefIdProperty ResidentBillDetailIdProperty = P<ResidentValue>.RegisterRefId<double>(e => e.ResidentBillDetailId, ReferenceType.Parent);

        /// <summary>
        /// 驻厂检验单明细Id。
        /// </summary>
        [Column(IqcEntityDataProvider.DtlColumnPrefix + "RESIDBILL_DTL_ID")]
        [ChildKey]
        public double ResidentBillDetailId
        {
            // Stored in the column formed from DtlColumnPrefix and RESIDBILL_DTL_ID. The id is
            // read as a nullable and cast to double, so reading it before a parent id is set
            // throws InvalidOperationException.
            get { return (double)GetRefNullableId<double>(ResidentBillDetailIdProperty); }
            set { SetRefNullableId(ResidentBillDetailIdProperty, value); }
        }
        #endregion

        #region 驻厂检验单明细
        /// <summary>
        /// 驻厂检验单明细的属性定义。
        /// </summary>
        public static readonly RefEntityProperty<ResidentBillDetail> ResidentBillDetailProperty = P<ResidentValue>.RegisterRef(e => e.ResidentBillDetail, ResidentBillDetailIdProperty);

        /// <summary>
        /// 驻厂检验单明细。
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [JsonIgnore]
        public ResidentBillDetail ResidentBillDetail
        {
            // Newtonsoft.Json skips this reference when a value is serialized, and the debugger
            // hides it, so serialized values carry only the parent id.
            get { return GetRefEntity<ResidentBillDetail>(ResidentBillDetailProperty); }
            set { SetRefEntity(ResidentBillDetailProperty, value); }
        }
        #endregion

        #region 父明细ID
        /// <summary>
        /// 父明细ID的属性定义。
        /// </summary>
        [Label("父明细ID")]
        public static readonly Property<double> DetailIdProperty = P<ResidentValue>.RegisterReadOnly(e => e.DetailId, e => e.GetDetailId(), ResidentBillDetailIdProperty);

        /// <summary>
        /// 父明细ID。
        /// </summary>
        public override double DetailId
        {
            // The value comes from GetDetailId, and ResidentBillDetailIdProperty is passed at
            // registration as the property it derives from.
            get { return GetProperty(DetailIdProperty); }
        }
        private double GetDetailId()
        {
            // Satisfies the overridden DetailId by reusing the parent detail id instead of a
            // separate column.
            return ResidentBillDetailId;
        }
        #endregion

        #region 检验项目
        /// <summary>
        /// 检验项目的属性定义。
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> InspectItemNameProperty = P<ResidentValue>.RegisterView(e => e.InspectItemName, p => p.ResidentBillDetail.InspectItemName);
                                                                                                                                                                                                
        /// <summary>
        /// 检验项目。
        /// </summary>
        public string InspectItemName
        {
            // A view over ResidentBillDetail.InspectItemName with no setter here, so it follows
            // whatever the parent detail holds.
            get { return GetProperty(InspectItemNameProperty); }
        }
        #endregion

        #region 技术要求
        /// <summary>
        /// 技术要求的属性定义。
        /// </summary>
        [Label("技术要求")]
        public static readonly Property<string> TechnicalRequirementsProperty = P<ResidentValue>.RegisterView(e => e.TechnicalRequirements, p => p.ResidentBillDetail.TechnicalRequirements);
        /// <summary>
        /// 技术要求。
        /// </summary>
        public string TechnicalRequirements
        {
            // The technical requirement is read from the parent detail, so all values under one
            // detail show the same text.
            get { return GetProperty(TechnicalRequirementsProperty); }
        }
        #endregion

        #region 样本数
        /// <summary>
        /// 样本数的属性定义。
        /// </summary>
        [Label("样本数")]
        public static readonly Property<string> SamplingQtyProperty = P<ResidentValue>.RegisterView(e => e.SamplingQty, p => p.ResidentBillDetail.SamplingQty);
        /// <summary>
        /// 样本数。
        /// </summary>
        public string SamplingQty
        {
            // The sample count is a string because it is taken directly from the parent detail's
            // SamplingQty.
            get { return GetProperty(SamplingQtyProperty); }
        }
        #endregion

        #region 缺陷代码描述
        /// <summary>
        /// 缺陷代码描述的属性定义。
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> DefectDescriptionsProperty = P<ResidentValue>.RegisterView(e => e.DefectDescriptions, p => p.Defect.Description);
        /// <summary>
        /// 缺陷代码描述。
        /// </summary>
        public string DefectDescriptions
        {
            // Unlike the other views, this one follows Defect rather than the parent detail, so it
            // reflects the defect chosen for this value.
            get { return GetProperty(DefectDescriptionsProperty); }
        }
        #endregion

        #region 备注
        /// <summary>
        /// 备注的属性定义。
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ResidentValue>.RegisterView(e => e.Remark, p => p.ResidentBillDetail.Remark);
        /// <summary>
        /// 备注。
        /// </summary>
        public string Remark
        {
            // The remark belongs to the parent detail, not to the individual value.
            get { return GetProperty(RemarkProperty); }
        }
        #endregion

        #endregion
    }

    internal class ResidentValueConfig : EntityConfig<ResidentValue>
    {
        protected override void ConfigMeta()
        {
            // Values are mapped with phantoms disabled, unlike the supplier shipment and report
            // entities, which enable them.
            Meta.MapTable("IQC_RESIDE_VAL").MapAllProperties();
            Meta.DisablePhantoms();
        }
    }
}
