/*
 * Defines one detail line of a sale order offset report: a child entity tied to its SaleOrderFore
 * parent, recording a forecast date, the offset item's code and name, and forecast, offset and
 * remaining quantities. The parent link is kept twice, as a raw id and as an entity reference
 * registered on that same id property, so both read the same value. The config maps it to
 * APS_SALE_FORE_DETAIL with phantoms disabled.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ForecastReports
{
    /// <summary>
    /// 销售订单冲销明细主表
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("订单冲销记录明细")]
    public class SaleOrderForeDetail : DataEntity
    {
        /// <summary>
        /// 销售订单冲销明细主表
        /// </summary>		
        [Label("销售订单冲销明细主表")]
        public static readonly IRefIdProperty SaleOrderForeIdProperty = P<SaleOrderForeDetail>.RegisterRefId(e => e.SaleOrderForeId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, this id marks SaleOrderFore as the owner; the
        /// getter casts the stored ref id to double, matching the double ids used elsewhere, such
        /// as GetProjectById.
        /// </summary>
        public double SaleOrderForeId
        {
            get { return (double)GetRefId(SaleOrderForeIdProperty); }
            set { SetRefId(SaleOrderForeIdProperty, value); }
        }
        /// <summary>
        /// 销售订单冲销明细主表
        /// </summary>		
        public static readonly RefEntityProperty<SaleOrderFore> SaleOrderForeProperty = P<SaleOrderForeDetail>.RegisterRef(e => e.SaleOrderFore, SaleOrderForeIdProperty);
        /// <summary>
        /// Registered on SaleOrderForeIdProperty, so reading resolves the entity for the stored id,
        /// and setting goes through SetRefEntity on that same reference rather than on a separate
        /// field.
        /// </summary>
        public SaleOrderFore SaleOrderFore
        {
            get { return GetRefEntity(SaleOrderForeProperty); }
            set { SetRefEntity(SaleOrderForeProperty, value); }
        }
        /// <summary>
        /// 预测日期
        /// </summary>		
        [Label("预测日期")]
        public static readonly Property<DateTime> ForecastDateProperty = P<SaleOrderForeDetail>.Register(e => e.ForecastDate);
        public DateTime ForecastDate
        {
            get { return GetProperty(ForecastDateProperty); }
            set { SetProperty(ForecastDateProperty, value); }
        }
        /// <summary>
        /// 冲销物料编码
        /// </summary>		
        [Label("冲销物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SaleOrderForeDetail>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 冲销物料名称
        /// </summary>		
        [Label("冲销物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SaleOrderForeDetail>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 预测数量
        /// </summary>		
        [Label("预测数量")]
        public static readonly Property<decimal> ForecastQtyProperty = P<SaleOrderForeDetail>.Register(e => e.ForecastQty);
        /// <summary>
        /// ForecastQty, RelationQty and NotForecastedQty are independent decimal columns; this
        /// class computes none of them, so a row with a forecast of 100 and 30 offset shows 70
        /// remaining only if whoever writes the row sets it.
        /// </summary>
        public decimal ForecastQty
        {
            get { return GetProperty(ForecastQtyProperty); }
            set { SetProperty(ForecastQtyProperty, value); }
        }
        /// <summary>
        /// 预测已冲销数量
        /// </summary>		
        [Label("预测已冲销数量")]
        public static readonly Property<decimal> RelationQtyProperty = P<SaleOrderForeDetail>.Register(e => e.RelationQty);
        public decimal RelationQty
        {
            get { return GetProperty(RelationQtyProperty); }
            set { SetProperty(RelationQtyProperty, value); }
        }

        /// <summary>
        /// 预测未冲销数量
        /// </summary>		
        [Label("预测未冲销数量")]
        public static readonly Property<decimal> NotForecastedQtyProperty = P<SaleOrderForeDetail>.Register(e => e.NotForecastedQty);
        public decimal NotForecastedQty
        {
            get { return GetProperty(NotForecastedQtyProperty); }
            set { SetProperty(NotForecastedQtyProperty, value); }
        }
    }

    /// <summary>
    /// Internal mapping class; MapAllProperties maps every registered property of the detail,
    /// including its parent id, without naming them.
    /// </summary>
    internal class SaleOrderForeDetailConfig : EntityConfig<SaleOrderForeDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SALE_FORE_DETAIL").MapAllProperties();
         
            // Phantoms are disabled, as for the parent SaleOrderFore and unlike ForecastProject.
            Meta.DisablePhantoms();
        }
    }
}
