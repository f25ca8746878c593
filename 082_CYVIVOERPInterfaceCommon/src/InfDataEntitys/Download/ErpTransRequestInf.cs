/*
 * Defines the row shape and table mapping for transfer-request data downloaded from the ERP, as
 * the class label says. ErpTransRequestInf extends DownloadBaseEntity and declares each column as
 * a static Property registered through P<ErpTransRequestInf>.Register. Each CLR accessor reads and
 * writes through GetProperty and SetProperty on that field. One row carries both header fields
 * such as No, TransType and Remark and line fields such as FEntryId, Seq, ItemCode and DtlRemark.
 * ErpTransRequestInfConfig maps every property to INF_ERP_TRANS_REQ except ItemManagerId, which
 * stays off the table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Utils;
using CYVIVO.Inventory;
using CYVIVO.PO;
using CYVIVO.Warehouses;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{ 
    //RootEntity
    [Serializable]
    [RootEntity]
    [CriteriaQuery()]
    [Label("调拨申请单下载中间表")]
    public class ErpTransRequestInf : DownloadBaseEntity
    {
        /// <summary>
        /// Header document number, stored on the same row as the line-level fields below rather
        /// than in a separate header table.
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> NoProperty = P<ErpTransRequestInf>.Register(e => e.No);
        public string No
        {
            // The getter and setter go through NoProperty rather than a backing field, so the
            // static field and this accessor must stay paired; every property in this class
            // follows the same pattern.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<string> TransTypeProperty = P<ErpTransRequestInf>.Register(e => e.TransType);
        public string TransType
        {
            get { return GetProperty(TransTypeProperty); }
            set { SetProperty(TransTypeProperty, value); }
        }

        /// <summary>
        /// Both dates are plain strings, so no date format or validity is checked when they are
        /// set, and readers must parse them.
        /// </summary>
        [Label("日期")]
        public static readonly Property<string> FDateProperty = P<ErpTransRequestInf>.Register(e => e.FDate);
        public string FDate
        {
            get { return GetProperty(FDateProperty); }
            set { SetProperty(FDateProperty, value); }
        }

        [Label("修改日期")]
        public static readonly Property<string> FModifyDateProperty = P<ErpTransRequestInf>.Register(e => e.FModifyDate);
        public string FModifyDate
        {
            get { return GetProperty(FModifyDateProperty); }
            set { SetProperty(FModifyDateProperty, value); }
        }

        /// <summary>
        /// Line id and line number are strings too, so ordering by Seq is textual: "10" sorts
        /// before "2" unless the value is parsed first.
        /// </summary>
        [Label("明细内码")]
        public static readonly Property<string> FEntryIdProperty = P<ErpTransRequestInf>.Register(e => e.FEntryId);
        public string FEntryId
        {
            get { return GetProperty(FEntryIdProperty); }
            set { SetProperty(FEntryIdProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> SeqProperty = P<ErpTransRequestInf>.Register(e => e.Seq);
        public string Seq
        {
            get { return GetProperty(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ErpTransRequestInf>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// ERP-side transfer-out and transfer-in warehouse codes; the WMS-side codes for the same
        /// roles are held separately in WmsOutWhCode and WmsInWhCode.
        /// </summary>
        [Label("调出仓库")]
        public static readonly Property<string> OutWarehouseCodeProperty = P<ErpTransRequestInf>.Register(e => e.OutWarehouseCode);
        public string OutWarehouseCode
        {
            get { return GetProperty(OutWarehouseCodeProperty); }
            set { SetProperty(OutWarehouseCodeProperty, value); }
        }

        [Label("调入仓库")]
        public static readonly Property<string> InWarehouseCodeProperty = P<ErpTransRequestInf>.Register(e => e.InWarehouseCode);
        public string InWarehouseCode
        {
            get { return GetProperty(InWarehouseCodeProperty); }
            set { SetProperty(InWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// Labelled as received quantity and held as a string, so arithmetic or comparison needs a
        /// numeric parse first; compared as text, "5" would rank above "10".
        /// </summary>
        [Label("实收数量")]
        public static readonly Property<string> QtyProperty = P<ErpTransRequestInf>.Register(e => e.Qty);
        public string Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Labelled transfer-out organisation; its receiving-side counterpart is StockOrgInId, even
        /// though the two names are not symmetric.
        /// </summary>
        [Label("调出组织")]
        public static readonly Property<string> StockOrgIdProperty = P<ErpTransRequestInf>.Register(e => e.StockOrgId);
        public string StockOrgId
        {
            get { return GetProperty(StockOrgIdProperty); }
            set { SetProperty(StockOrgIdProperty, value); }
        }

        [Label("调入组织")]
        public static readonly Property<string> StockOrgInIdProperty = P<ErpTransRequestInf>.Register(e => e.StockOrgInId);
        public string StockOrgInId
        {
            get { return GetProperty(StockOrgInIdProperty); }
            set { SetProperty(StockOrgInIdProperty, value); }
        }

        [Label("WMS调入仓库")]
        public static readonly Property<string> WmsInWhCodeProperty = P<ErpTransRequestInf>.Register(e => e.WmsInWhCode);
        public string WmsInWhCode
        {
            get { return GetProperty(WmsInWhCodeProperty); }
            set { SetProperty(WmsInWhCodeProperty, value); }
        }

        [Label("WMS调出仓库")]
        public static readonly Property<string> WmsOutWhCodeProperty = P<ErpTransRequestInf>.Register(e => e.WmsOutWhCode);
        public string WmsOutWhCode
        {
            get { return GetProperty(WmsOutWhCodeProperty); }
            set { SetProperty(WmsOutWhCodeProperty, value); }
        }

        [Label("批号")]
        public static readonly Property<string> FLotProperty = P<ErpTransRequestInf>.Register(e => e.FLot);
        public string FLot
        {
            get { return GetProperty(FLotProperty); }
            set { SetProperty(FLotProperty, value); }
        }

        /// <summary>
        /// Remark is labelled as the header remark and DtlRemark as the line remark; both live on
        /// the one row.
        /// </summary>
        [Label("主表备注")]
        public static readonly Property<string> RemarkProperty = P<ErpTransRequestInf>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        [Label("明细备注")]
        public static readonly Property<string> DtlRemarkProperty = P<ErpTransRequestInf>.Register(e => e.DtlRemark);
        public string DtlRemark
        {
            get { return GetProperty(DtlRemarkProperty); }
            set { SetProperty(DtlRemarkProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<string> FKHProperty = P<ErpTransRequestInf>.Register(e => e.FKH);
        public string FKH
        {
            get { return GetProperty(FKHProperty); }
            set { SetProperty(FKHProperty, value); }
        }

        [Label("BOM版本")]
        public static readonly Property<string> FBomIdFNumberProperty = P<ErpTransRequestInf>.Register(e => e.FBomIdFNumber);
        public string FBomIdFNumber
        {
            get { return GetProperty(FBomIdFNumberProperty); }
            set { SetProperty(FBomIdFNumberProperty, value); }
        }

        /// <summary>
        /// Production and expiry dates as strings; nothing here checks that the expiry date falls
        /// after the production date.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<string> FProduceDateProperty = P<ErpTransRequestInf>.Register(e => e.FProduceDate);
        public string FProduceDate
        {
            get { return GetProperty(FProduceDateProperty); }
            set { SetProperty(FProduceDateProperty, value); }
        }

        [Label("有效期至")]
        public static readonly Property<string> FExpiryDateProperty = P<ErpTransRequestInf>.Register(e => e.FExpiryDate);
        public string FExpiryDate
        {
            get { return GetProperty(FExpiryDateProperty); }
            set { SetProperty(FExpiryDateProperty, value); }
        }

        /// <summary>
        /// The only non-string property, a nullable Double so an absent value is null rather than
        /// zero; the config below keeps it out of the table.
        /// </summary>
        [Label("物料负责人Id")]
        public static readonly Property<Double?> ItemManagerIdProperty = P<ErpTransRequestInf>.Register(e => e.ItemManagerId);
        public Double? ItemManagerId
        {
            get { return GetProperty(ItemManagerIdProperty); }
            set { SetProperty(ItemManagerIdProperty, value); }
        }
    }

    //Meta config for ErpTransRequestInf
    internal class ErpTransRequestInfConfig : EntityConfig<ErpTransRequestInf>
    {
        /// <summary>
        /// Runs the mapping steps in order: table and all properties first, then the one exclusion,
        /// then phantoms.
        /// </summary>
        protected override void ConfigMeta()
        {
            {
                // MapAllProperties turns every registered property above into a column of
                // INF_ERP_TRANS_REQ, including ItemManagerId until the next line removes it.
                this.Meta.MapTable("INF_ERP_TRANS_REQ").MapAllProperties();

                // Takes ItemManagerId out of the column mapping, so its value is neither loaded
                // from nor saved to INF_ERP_TRANS_REQ.
                this.Meta.Property(ErpTransRequestInf.ItemManagerIdProperty).DontMapColumn();

                // Same EnablePhantoms call as the warehouse, area and location configs, made after
                // the table mapping.
                this.Meta.EnablePhantoms();

            }
        }
    }
}
