/*
 * Describes one record of the intermediate table that receives downloaded outsourcing
 * supplementary-feed documents. Header values (number, type, delivery date, remark, warehouse),
 * detail-line values (entry id, row number, item, quantity, lot), serial-number values and a
 * related order number are held together in one flat entity. Every value is a string Property
 * registered through P<ErpOutFeedItemInf>.Register and accessed through GetProperty and
 * SetProperty. ErpOutFeedItemInfConfig binds the entity to table INF_ERP_OUT_FI and sets a length
 * only for Remark.
 */
using CYVIVO;
using CYVIVO.MES;
using CYVIVO.Tech;
using CYVIVO.EventMessages;
using System;
using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.CSM;
using CYVIVO.WMS.Receipt;
using T = System.ValueTuple<System.Collections.IList, int>;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common;
using CYVIVO.MetaModel;
using CYVIVO.Items;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 委外补料下载中间表
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("委外补料下载中间表")]
    [Serializable]
    public class ErpOutFeedItemInf : DownloadBaseEntity
    {
        #region 属性
        /// <summary>
        /// 单据编号
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> NoProperty = P<ErpOutFeedItemInf>.Register(e => e.No);
        /// <summary>
        /// 单据编号
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<string> BillTypeProperty = P<ErpOutFeedItemInf>.Register(e => e.BillType);
        public string BillType
        {
            get { return GetProperty(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }

        /// <summary>
        /// Delivery date as a string; the setter keeps it without parsing, so the format is
        /// whatever the source supplied.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<string> FDateProperty = P<ErpOutFeedItemInf>.Register(e => e.FDate);
        public string FDate
        {
            get { return GetProperty(FDateProperty); }
            set { SetProperty(FDateProperty, value); }
        }

        /// <summary>
        /// Free-text remark; the config gives this column a length of 4000, much larger than the
        /// 240 used for notes on the other-outbound table.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ErpOutFeedItemInf>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Warehouse as a code string; nothing here checks that it exists.
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<ErpOutFeedItemInf>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// Detail-line identifier; with No it ties a record to one line of one document.
        /// </summary>
        [Label("明细内码")]
        public static readonly Property<string> FEntryIdProperty = P<ErpOutFeedItemInf>.Register(e => e.FEntryId);
        public string FEntryId
        {
            get { return GetProperty(FEntryIdProperty); }
            set { SetProperty(FEntryIdProperty, value); }
        }

        /// <summary>
        /// Row number as text, so "10" compares before "2" unless converted first.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> SeqProperty = P<ErpOutFeedItemInf>.Register(e => e.Seq);
        public string Seq
        {
            get { return GetProperty(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ErpOutFeedItemInf>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Quantity as a string; a value like "3.000" is kept exactly as sent and must be parsed by
        /// the reader.
        /// </summary>
        [Label("订货数")]
        public static readonly Property<string> QtyProperty = P<ErpOutFeedItemInf>.Register(e => e.Qty);
        public string Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("批号")]
        public static readonly Property<string> LotCodeProperty = P<ErpOutFeedItemInf>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Serial identifier, number and row number sit on the same record as the line's FEntryId
        /// and Seq; since one record holds one FSerialNo, several serials for a line need several
        /// records.
        /// </summary>
        [Label("序列号内码")]
        public static readonly Property<string> FSerialIdProperty = P<ErpOutFeedItemInf>.Register(e => e.FSerialId);
        public string FSerialId
        {
            get { return GetProperty(FSerialIdProperty); }
            set { SetProperty(FSerialIdProperty, value); }
        }

        [Label("序列号")]
        public static readonly Property<string> FSerialNoProperty = P<ErpOutFeedItemInf>.Register(e => e.FSerialNo);
        public string FSerialNo
        {
            get { return GetProperty(FSerialNoProperty); }
            set { SetProperty(FSerialNoProperty, value); }
        }

        /// <summary>
        /// Serial row number, also text, so the same string-ordering caveat as Seq applies.
        /// </summary>
        [Label("序列行号")]
        public static readonly Property<string> FSerialSeqProperty = P<ErpOutFeedItemInf>.Register(e => e.FSerialSeq);
        public string FSerialSeq
        {
            get { return GetProperty(FSerialSeqProperty); }
            set { SetProperty(FSerialSeqProperty, value); }
        }

        /// <summary>
        /// Modification time as text, with no parsing or validation in this class.
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<string> FModifyDateProperty = P<ErpOutFeedItemInf>.Register(e => e.FModifyDate);
        public string FModifyDate
        {
            get { return GetProperty(FModifyDateProperty); }
            set { SetProperty(FModifyDateProperty, value); }
        }

        /// <summary>
        /// Number of a related document, kept separately from this document's own No.
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<ErpOutFeedItemInf>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// ConfigMeta maps every registered property of ErpOutFeedItemInf to a column, then sets
    /// Remark's length; no property is left unmapped here.
    /// </summary>
    internal class ErpOutFeedItemInfConfig : EntityConfig<ErpOutFeedItemInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INF_ERP_OUT_FI").MapAllProperties();
            Meta.Property(ErpOutFeedItemInf.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
