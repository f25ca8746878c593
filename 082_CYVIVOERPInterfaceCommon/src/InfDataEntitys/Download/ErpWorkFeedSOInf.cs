/*
 * Declares a serializable root entity, derived from DownloadBaseEntity, that holds header and line
 * fields of a downloaded production supplementary-material order, plus an internal config class
 * that maps it to a table. Each field is a static Property<string> key registered through
 * P<ErpWorkFeedSOInf>.Register with a lambda that names the matching CLR property. The instance
 * accessors read and write through GetProperty and SetProperty with that key, so values live in
 * the managed-property store rather than in backing fields. ErpWorkFeedSOInfConfig then maps every
 * registered property to table INF_ERP_WO_SO and widens Remark to 4000.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Data.SqlClient;
using CYVIVO.MetaModel;
using ErpFeedSO = CYVIVO.ERPInterface.Common.InfDataEntitys.Download.ErpWorkFeedSOInf;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 生产补料单下载中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("生产补料单下载中间表")]
    public class ErpWorkFeedSOInf : DownloadBaseEntity
    {
        #region Property Definitions

        /// <summary>
        /// 单据编号
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> NoProperty = P<ErpWorkFeedSOInf>.Register(e => e.No);
        /// <summary>
        /// Document number of the order. Every property below repeats this pattern: the getter and
        /// setter must pass their own static key, because passing another property's key would
        /// silently read or write that other field.
        /// </summary>
        public string No
        {
			get {return GetProperty(NoProperty);}
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<string> BillTypeProperty = P<ErpWorkFeedSOInf>.Register(e => e.BillType);
        public string BillType
        {
			get {return GetProperty(BillTypeProperty);}
            set { SetProperty(BillTypeProperty, value); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<string> FDateProperty = P<ErpWorkFeedSOInf>.Register(e => e.FDate);
        /// <summary>
        /// Delivery date is typed as string, so neither the property nor the accessors enforce any
        /// date format.
        /// </summary>
        public string FDate
        {
			get {return GetProperty(FDateProperty);}
            set { SetProperty(FDateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ErpWorkFeedSOInf>.Register(e => e.Remark);
        public string Remark
        {
			get {return GetProperty(RemarkProperty);}
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 收货仓库
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<ErpWorkFeedSOInf>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
			get {return GetProperty(WarehouseCodeProperty);}
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 明细内码
        /// </summary>
        [Label("明细内码")]
        public static readonly Property<string> FEntryIdProperty = P<ErpWorkFeedSOInf>.Register(e => e.FEntryId);
        /// <summary>
        /// Line internal id kept as text; together with Seq it identifies a single detail row
        /// within the document.
        /// </summary>
        public string FEntryId
        {
			get {return GetProperty(FEntryIdProperty);}
            set { SetProperty(FEntryIdProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> SeqProperty = P<ErpWorkFeedSOInf>.Register(e => e.Seq);
        public string Seq
        {
			get {return GetProperty(SeqProperty);}
            set { SetProperty(SeqProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ErpWorkFeedSOInf>.Register(e => e.ItemCode);
        public string ItemCode
        {
			get {return GetProperty(ItemCodeProperty);}
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 订货数
        /// </summary>
        [Label("订货数")]
        public static readonly Property<string> QtyProperty = P<ErpWorkFeedSOInf>.Register(e => e.Qty);
        /// <summary>
        /// Ordered quantity is a string like every other field here, so the type gives no guarantee
        /// that the value is numeric.
        /// </summary>
        public string Qty
        {
			get {return GetProperty(QtyProperty);}
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        [Label("生产订单分录内码")]
        public static readonly Property<string> FMoEntryIdProperty = P<ErpWorkFeedSOInf>.Register(e => e.FMoEntryId);
        /// <summary>
        /// This property and the two after it tie the line to a production order: the entry
        /// internal id, the order number and the order's line number.
        /// </summary>
        public string FMoEntryId
        {
			get {return GetProperty(FMoEntryIdProperty);}
            set { SetProperty(FMoEntryIdProperty, value); }
        }

        /// <summary>
        /// 生产订单号
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> FMoBillNoProperty = P<ErpWorkFeedSOInf>.Register(e => e.FMoBillNo);
        public string FMoBillNo
        {
			get {return GetProperty(FMoBillNoProperty);}
            set { SetProperty(FMoBillNoProperty, value); }
        }

        /// <summary>
        /// 生产订单行号
        /// </summary>
        [Label("生产订单行号")]
        public static readonly Property<string> FMoEntrySeqProperty = P<ErpWorkFeedSOInf>.Register(e => e.FMoEntrySeq);
        public string FMoEntrySeq
        {
			get {return GetProperty(FMoEntrySeqProperty);}
            set { SetProperty(FMoEntrySeqProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> FEntryWorkShopIdProperty = P<ErpWorkFeedSOInf>.Register(e => e.FEntryWorkShopId);
        /// <summary>
        /// Workshop reference for the line, held as a string.
        /// </summary>
        public string FEntryWorkShopId
        {
			get {return GetProperty(FEntryWorkShopIdProperty);}
            set { SetProperty(FEntryWorkShopIdProperty, value); }
        }

        /// <summary>
        /// 补料原因
        /// </summary>
        [Label("补料原因")]
        public static readonly Property<string> FeedReasonProperty = P<ErpWorkFeedSOInf>.Register(e => e.FeedReason);
        public string FeedReason
        {
			get {return GetProperty(FeedReasonProperty);}
            set { SetProperty(FeedReasonProperty, value); }
        }

        /// <summary>
        /// 明细备注
        /// </summary>
        [Label("明细备注")]
        public static readonly Property<string> EntrtyDescriptionProperty = P<ErpWorkFeedSOInf>.Register(e => e.EntrtyDescription);
        /// <summary>
        /// Line remark; the property name is spelled EntrtyDescription, and that exact name is what
        /// the Register lambda binds to.
        /// </summary>
        public string EntrtyDescription
        {
			get {return GetProperty(EntrtyDescriptionProperty);}
            set { SetProperty(EntrtyDescriptionProperty, value); }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<string> FModifyDateProperty = P<ErpWorkFeedSOInf>.Register(e => e.FModifyDate);
        /// <summary>
        /// Modification time, stored as a string.
        /// </summary>
        public string FModifyDate
        {
			get {return GetProperty(FModifyDateProperty);}
            set { SetProperty(FModifyDateProperty, value); }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<ErpWorkFeedSOInf>.Register(e => e.OrderNo);
        /// <summary>
        /// Related document number.
        /// </summary>
        public string OrderNo
        {
			get {return GetProperty(OrderNoProperty);}
            set { SetProperty(OrderNoProperty, value); }
        }
        #endregion

    }

    /// <summary>
    /// Metadata configuration for ErpWorkFeedSOInf, kept internal to this assembly.
    /// </summary>
    internal class ErpWorkFeedSOInfConfig : EntityConfig<ErpWorkFeedSOInf>
	{
		/// <summary>
        /// 元数据配置
        /// </summary>
		protected override void ConfigMeta()
		{
            // MapAllProperties maps every property registered above to a column of INF_ERP_WO_SO,
            // so a newly registered property is mapped with no change here.
            Meta.MapTable("INF_ERP_WO_SO").MapAllProperties();
            // ErpFeedSO is an alias for ErpWorkFeedSOInf itself. This runs after MapAllProperties,
            // so it adjusts the Remark column that call produced, giving it a length of 4000.
            Meta.Property(ErpFeedSO.RemarkProperty).ColumnMeta.HasLength(4000);
            // Enables phantoms in the metadata for this entity.
            Meta.EnablePhantoms();
        }
	}
}
