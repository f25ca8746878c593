/*
 * Holds one row of the table labelled as the outsourced material-issue download staging table,
 * with document-level fields (number, type, date, warehouse, supplier), entry-level fields (entry
 * id, line number, item, quantity, lot) and serial-number fields side by side on the same entity.
 * Each value is declared twice: a static Property<string> key registered through
 * P<ErpOutWorkFeedSOInf>.Register, and an instance property whose getter and setter pass that key
 * to GetProperty and SetProperty. ErpOutWorkFeedSOInfConfig maps these registered properties to
 * columns of INF_ERP_OUT_WFSO. Every field is a string, dates and quantities included.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download

{
    /// <summary>
    /// 委外领料单下载中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("委外领料下载中间表")]
    public class ErpOutWorkFeedSOInf : DownloadBaseEntity
    {
        /// <summary>
        /// The lambda e =&gt; e.No only names the wrapper for registration; GetProperty and
        /// SetProperty use the returned static key, so each key and its wrapper must stay paired
        /// under this entity type.
        /// </summary>
        [Label("单据编号")] 
        public static readonly Property<string> NoProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.No);
        /// <summary>
		/// 单据编号
		/// </summary>
		public string No
        {
            get
            {
                // Reads the value stored under NoProperty in the entity's property store, not a
                // backing field, and applies no conversion or trimming.
                return GetProperty(NoProperty);
            }
            set
            {
                this.SetProperty(NoProperty, value);
            }
        }
        /// <summary>
        /// BillType is free text; no set of allowed document types is enforced here.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<string> BillTypeProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.BillType);
        /// <summary>
		/// 单据类型
		/// </summary>
		public string BillType
        {
            get
            {
                return GetProperty(BillTypeProperty);
            }
            set
            {
                this.SetProperty(BillTypeProperty, value);
            }
        }
        /// <summary>
        /// Despite the date label, FDate is a string: any text is accepted, and parsing it into a
        /// date is left to whoever reads the row.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<string> FDateProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.FDate);
        /// <summary>
		/// 交货日期
		/// </summary>
		public string FDate
        {
            get
            {
                return GetProperty(FDateProperty);
            }
            set
            {
                this.SetProperty(FDateProperty, value);
            }
        }
        /// <summary>
        /// Only this property gets an explicit column length, 4000, in the config.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.Remark);
        /// <summary>
		/// 备注
		/// </summary>
		public string Remark
        {
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                this.SetProperty(RemarkProperty, value);
            }
        }
        /// <summary>
        /// The receiving warehouse is held as a code string, not as a reference to another entity.
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.WarehouseCode);
        /// <summary>
		/// 收货仓库
		/// </summary>
		public string WarehouseCode
        {
            get
            {
                return GetProperty(WarehouseCodeProperty);
            }
            set
            {
                this.SetProperty(WarehouseCodeProperty, value);
            }
        }
        /// <summary>
        /// FEntryId, Seq and the fields below are entry-level values stored on the same row as the
        /// document-level fields above, and nothing here makes No unique.
        /// </summary>
        [Label("明细内码")]
        public static readonly Property<string> FEntryIdProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.FEntryId);
        /// <summary>
		/// 明细内码
		/// </summary>
		public string FEntryId
        {
            get
            {
                return GetProperty(FEntryIdProperty);
            }
            set
            {
                this.SetProperty(FEntryIdProperty, value);
            }
        }
        /// <summary>
        /// Seq is text, so line numbers compare as strings: "10" sorts before "2" unless a reader
        /// converts them.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> SeqProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.Seq);
        /// <summary>
		/// 行号
		/// </summary>
		public string Seq
        {
            get
            {
                return GetProperty(SeqProperty);
            }
            set
            {
                this.SetProperty(SeqProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.ItemCode);
        /// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
        {
            get
            {
                // The material code is plain text; this entity does no lookup against any material
                // record.
                return GetProperty(ItemCodeProperty);
            }
            set
            {
                this.SetProperty(ItemCodeProperty, value);
            }
        }
        /// <summary>
        /// 订货数
        /// </summary>
        [Label("订货数")]
        public static readonly Property<string> QtyProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.Qty);
        /// <summary>
        /// 订货数
        /// </summary>
        public string Qty
        {
            get
            {
                // Qty is a string, so a quantity such as "12.5" is stored verbatim; nothing here
                // checks that it is numeric or positive.
                return GetProperty(QtyProperty);
            }
            set
            {
                this.SetProperty(QtyProperty, value);
            }
        }
        /// <summary>
        /// 批号
        /// </summary>
        [Label("批号")]
        public static readonly Property<string> LotCodeProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.LotCode);
        /// <summary>
        /// 批号
        /// </summary>
        public string LotCode
        {
            get
            {
                // The wrapper adds no check or default, so an empty lot code is stored as given.
                return GetProperty(LotCodeProperty);
            }
            set
            {
                this.SetProperty(LotCodeProperty, value);
            }
        }
        /// <summary>
        /// 序列号内码
        /// </summary>
        [Label("序列号内码")]
        public static readonly Property<string> FSerialIdProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.FSerialId);
        /// <summary>
        /// 序列号内码
        /// </summary>
        public string FSerialId
        {
            get
            {
                // FSerialId, FSerialNo and FSerialSeq each hold one string, so a single row
                // carries at most one serial number.
                return GetProperty(FSerialIdProperty);
            }
            set
            {
                this.SetProperty(FSerialIdProperty, value);
            }
        }
        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> FSerialNoProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.FSerialNo);
        /// <summary>
        /// 序列号
        /// </summary>
        public string FSerialNo
        {
            get
            {
                return GetProperty(FSerialNoProperty);
            }
            set
            {
                this.SetProperty(FSerialNoProperty, value);
            }
        }
        /// <summary>
        /// 序列行号
        /// </summary>
        [Label("序列行号")]
        public static readonly Property<string> FSerialSeqProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.FSerialSeq);
        /// <summary>
        /// 序列行号
        /// </summary>
        public string FSerialSeq
        {
            get
            {
                return GetProperty(FSerialSeqProperty);
            }
            set
            {
                this.SetProperty(FSerialSeqProperty, value);
            }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<string> FModifyDateProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.FModifyDate);
        /// <summary>
        /// 修改时间
        /// </summary>
        public string FModifyDate
        {
            get
            {
                // The modification time is also text, so comparing two values for recency only
                // works if their formats match.
                return GetProperty(FModifyDateProperty);
            }
            set
            {
                this.SetProperty(FModifyDateProperty, value);
            }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<ErpOutWorkFeedSOInf>.Register(e => e.SupplierCode);
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            get
            {
                // Like every other wrapper here, this only forwards to the managed property store.
                return GetProperty(SupplierCodeProperty);
            }
            set
            {
                this.SetProperty(SupplierCodeProperty, value);
            }
        }  

    }
}
