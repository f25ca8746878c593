/*
 * Holds the filters for a paged search over incoming inspection bill detail lines; IqcBillDetail
 * names this class in its ConditionQueryType attribute. The filters are a check tag, an inspection
 * item name, a result and a bill. The bill is kept both as a nullable id and as the referenced
 * IqcBill. Fetch resolves IqcBillController and passes this object with the inherited PagingInfo
 * to GetIqcInspDetails, so the page bounds come from the Criteria base.
 */
using System;

using CYVIVO.Common;
using CYVIVO.CSM.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;

using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验单明细查询条件
    /// </summary>
    [QueryEntity]
    [Serializable, Label("来料检验项目查询实体")]
    public class IqcBillDetailCriteria : Criteria
    {
        /// <summary>
        /// 检验标识
        /// </summary>
        [Label("检验标识")]
        public static readonly Property<CheckTag?> CheckTagProperty =
            P<IqcBillDetailCriteria>.Register(e => e.CheckTag);
        /// <summary>
        /// 检验标识
        /// </summary>
        public CheckTag? CheckTag
        {
            // Nullable, so the criteria can hold no tag at all.
            get { return GetProperty(CheckTagProperty); }
            set { SetProperty(CheckTagProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<String> InspectItemNameProperty =
            P<IqcBillDetailCriteria>.Register(e => e.InspectItemName);
        /// <summary>
        /// 检验项目
        /// </summary>
        public string InspectItemName
        {
            // Stored as given; no matching rule for the name is applied here.
            get { return GetProperty(InspectItemNameProperty); }
            set { SetProperty(InspectItemNameProperty, value); }
        }

        /// <summary>
        /// 来料检验单ID
        /// </summary>
        [Label("来料检验单")]
        public static readonly IRefIdProperty IqcBillIdProperty =
            P<IqcBillDetailCriteria>.RegisterRefId(e => e.IqcBillId, ReferenceType.Reinforcing);
        /// <summary>
        /// 来料检验单ID
        /// </summary>
        public Double? IqcBillId
        {
            // Unlike IqcBillDetail.IqcBillId, this id is nullable, so the criteria can hold no
            // bill.
            get { return (double?)GetRefNullableId(IqcBillIdProperty); }
            set { SetRefNullableId(IqcBillIdProperty, value); }
        }

        /// <summary>
        /// 来料检验单引用属性
        /// </summary>
        public static readonly RefEntityProperty<IqcBill> IqcBillProperty =
            P<IqcBillDetailCriteria>.RegisterRef(e => e.IqcBill, IqcBillIdProperty);
        /// <summary>
        /// 来料检验单属性
        /// </summary>
        public IqcBill IqcBill
        {
            // Backed by IqcBillIdProperty, so the IqcBill entity and IqcBillId describe one
            // reference.
            get { return GetRefEntity(IqcBillProperty); }
            set { SetRefEntity(IqcBillProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty =
            P<IqcBillDetailCriteria>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // Uses the same InspectionResult enum as the bill-level criteria, but the property is
            // named InspectionResult here instead of Result.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 分页查询检验项目明细
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolved anew on each fetch instead of being cached.
            IqcBillController ctrl = AppRuntime.Service.Resolve<IqcBillController>();
            // PagingInfo comes from the Criteria base class, so callers set the page bounds there
            // before fetching.
            return ctrl.GetIqcInspDetails(this, this.PagingInfo);
        }
    }
}
