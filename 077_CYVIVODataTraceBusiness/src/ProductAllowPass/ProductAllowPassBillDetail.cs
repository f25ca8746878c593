/*
 * Child detail row of a product release bill, stored in DTRC_ALLOW_PASS_BILL_DTL and tied to its
 * ProductAllowPassBill parent by a strong reference on ProductAllowPassBillId. Each row carries
 * descriptive values, a TraceMainDtlState and a tri-state IsCompleted flag. UnCompleted is not
 * stored: it is a read-only extension property computed from IsCompleted by GetUnCompleted and
 * registered with IsCompletedProperty as its dependency. The config class indexes the parent id
 * and enables phantoms and InvOrg handling.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.DataTrace.TraceMainDtls;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
    #region 实体

    /// <summary>
    /// 成品放行记录表明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("成品放行记录表明细")]
    public class ProductAllowPassBillDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// 批记录名称
        /// </summary>
        [Label("批记录名称")]
        public static readonly Property<string> RecordNameProperty = P<ProductAllowPassBillDetail>.Register(e => e.RecordName);
        /// <summary>
        /// 批记录名称
        /// </summary>
        public string RecordName
        {
            get { return this.GetProperty(RecordNameProperty); }
            set { this.SetProperty(RecordNameProperty, value); }
        }

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        public static readonly Property<bool?> IsCompletedProperty = P<ProductAllowPassBillDetail>.Register(e => e.IsCompleted);
        /// <summary>
        /// 已完成
        /// </summary>
        public bool? IsCompleted
        {
            // IsCompleted is bool?, so it has three states. GetUnCompleted maps them as true to
            // false, false to true and null to null, and it also returns null when the detail
            // itself is null.
            get { return this.GetProperty(IsCompletedProperty); }
            set { this.SetProperty(IsCompletedProperty, value); }
        }

        /// <summary>
        /// 未完成
        /// </summary>
        [Label("未完成")]
        public static readonly Property<bool?> UnCompletedProperty = P<ProductAllowPassBillDetail>.RegisterExtensionReadOnly("UnCompleted"
          , typeof(ProductAllowPassBillDetail), GetUnCompleted, IsCompletedProperty);
        /// <summary>
        /// 未完成
        /// </summary>
        public static bool? GetUnCompleted(ProductAllowPassBillDetail me) => me?.IsCompleted == null ? (bool?)null : !me.IsCompleted.Value;

        /// <summary>
        /// 实体类型
        /// </summary>
        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<ProductAllowPassBillDetail>.Register(e => e.EntityType);
        /// <summary>
        /// 实体类型
        /// </summary>
        public string EntityType
        {
            // EntityType is plain text; nothing in this file resolves it to a type.
            get { return this.GetProperty(EntityTypeProperty); }
            set { this.SetProperty(EntityTypeProperty, value); }
        }

        /// <summary>
        /// 排序顺序
        /// </summary>
        [Label("排序顺序")]
        public static readonly Property<int> SortIndexProperty = P<ProductAllowPassBillDetail>.Register(e => e.SortIndex);
        /// <summary>
        /// 排序顺序
        /// </summary>
        public int SortIndex
        {
            // SortIndex is a non-nullable int, and this class does not enforce uniqueness among a
            // bill's details.
            get { return this.GetProperty(SortIndexProperty); }
            set { this.SetProperty(SortIndexProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<TraceMainDtlState> TraceMainDtlStateProperty = P<ProductAllowPassBillDetail>.Register(e => e.TraceMainDtlState);
        /// <summary>
        /// 状态
        /// </summary>
        public TraceMainDtlState TraceMainDtlState
        {
            // The state type comes from CYVIVO.DataTrace.TraceMainDtls and is non-nullable, unlike
            // IsCompleted.
            get { return this.GetProperty(TraceMainDtlStateProperty); }
            set { this.SetProperty(TraceMainDtlStateProperty, value); }
        }

        /// <summary>
        /// 放行记录表
        /// </summary>
        [Label("放行记录表")]
        public static readonly IRefIdProperty ProductAllowPassBillIdProperty = P<ProductAllowPassBillDetail>.RegisterRefId(e => e.ProductAllowPassBillId, ReferenceType.Strong); public double ProductAllowPassBillId { get { return this.GetRefId(ProductAllowPassBillIdProperty); } set { this.SetRefId(ProductAllowPassBillIdProperty, value); } }
        /// <summary>
        /// The parent id is registered with ReferenceType.Strong, unlike the references on
        /// DataTraceWorkOrder, which use the default. The ProductAllowPassBill reference is bound
        /// to that id, so both describe the same parent link.
        /// </summary>
        public static readonly RefEntityProperty<ProductAllowPassBill> ProductAllowPassBillProperty = P<ProductAllowPassBillDetail>.RegisterRef(e => e.ProductAllowPassBill, ProductAllowPassBillIdProperty); public ProductAllowPassBill ProductAllowPassBill { get { return this.GetRefEntity(ProductAllowPassBillProperty); } set { this.SetRefEntity(ProductAllowPassBillProperty, value); } }

        #endregion

    }
    #endregion

    #region 实体配置
    /// <summary>
    /// 成品放行记录表明细配置
    /// </summary>
    internal class ProductAllowPassBillDetailConfig : EntityConfig<ProductAllowPassBillDetail>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_ALLOW_PASS_BILL_DTL").MapAllProperties();

            // Indexes the parent id, the column that links each detail row to its bill.
            Meta.Property(ProductAllowPassBillDetail.ProductAllowPassBillIdProperty).ColumnMeta.HasIndex();

            // Phantom support is enabled here but not on DataTraceWorkOrderConfig.
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
    #endregion
}
