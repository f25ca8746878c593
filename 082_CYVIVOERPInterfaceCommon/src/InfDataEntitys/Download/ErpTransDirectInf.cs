/*
 * Holds one downloaded direct-transfer document line as a staging row. The row carries the
 * document number and type, its dates, line identifiers, item, source and target warehouses and
 * organizations, and quantity. Each value is a static Property registered with
 * P<ErpTransDirectInf>.Register, and its accessor reads and writes through GetProperty and
 * SetProperty, so the registered property objects are the keys to the entity's state.
 * ErpTransDirectInfConfig then maps the entity onto table INF_ERP_TRANS_DIR.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System.ComponentModel.DataAnnotations;


namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.ObjectModel.Label("直接调拨单下载中间表")]
    public class ErpTransDirectInf : DownloadBaseEntity
    {
        /// <summary>
        /// The static Property is the key that both accessors below pass to GetProperty and
        /// SetProperty. The lambda e =&gt; e.No names the instance property by expression, so a
        /// rename stays checked by the compiler.
        /// </summary>
        [CYVIVO.ObjectModel.Label("单据编号")]
        public static readonly CYVIVO.Domain.Property<string> NoProperty = P<ErpTransDirectInf>.Register(e => e.No);

        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("单据类型")]
        public static readonly CYVIVO.Domain.Property<string> TransTypeProperty = P<ErpTransDirectInf>.Register(e => e.TransType);

        public string TransType
        {
            get { return this.GetProperty(TransTypeProperty); }
            set { this.SetProperty(TransTypeProperty, value); }
        }

        /// <summary>
        /// FDate and FModifyDate are plain strings, so no date format is enforced here and any
        /// reader must parse them itself.
        /// </summary>
        [CYVIVO.ObjectModel.Label("日期")]
        public static readonly CYVIVO.Domain.Property<string> FDateProperty = P<ErpTransDirectInf>.Register(e => e.FDate);

        public string FDate
        {
            get { return this.GetProperty(FDateProperty); }
            set { this.SetProperty(FDateProperty, value); }
        }
        [CYVIVO.ObjectModel.Label("修改日期")]
        public static readonly CYVIVO.Domain.Property<string> FModifyDateProperty = P<ErpTransDirectInf>.Register(e => e.FModifyDate);

        public string FModifyDate
        {
            get { return this.GetProperty(FModifyDateProperty); }
            set { this.SetProperty(FModifyDateProperty, value); }
        }

        /// <summary>
        /// FEntryId and Seq are text too, so ordering lines by Seq is lexical: "10" sorts before
        /// "2" unless the values are zero-padded.
        /// </summary>
        [CYVIVO.ObjectModel.Label("明细内码")]
        public static readonly CYVIVO.Domain.Property<string> FEntryIdProperty = P<ErpTransDirectInf>.Register(e => e.FEntryId);

        public string FEntryId
        {
            get { return this.GetProperty(FEntryIdProperty); }
            set { this.SetProperty(FEntryIdProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("行号")]
        public static readonly CYVIVO.Domain.Property<string> SeqProperty = P<ErpTransDirectInf>.Register(e => e.Seq);

        public string Seq
        {
            get { return this.GetProperty(SeqProperty); }
            set { this.SetProperty(SeqProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<ErpTransDirectInf>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Source and target warehouses sit in two columns of the same row, so one line records
        /// both ends of the stock movement.
        /// </summary>
        [CYVIVO.ObjectModel.Label("调出仓库")]
        public static readonly CYVIVO.Domain.Property<string> OutWarehouseCodeProperty = P<ErpTransDirectInf>.Register(e => e.OutWarehouseCode);

        public string OutWarehouseCode
        {
            get { return this.GetProperty(OutWarehouseCodeProperty); }
            set { this.SetProperty(OutWarehouseCodeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("调入仓库")]
        public static readonly CYVIVO.Domain.Property<string> InWarehouseCodeProperty = P<ErpTransDirectInf>.Register(e => e.InWarehouseCode);

        public string InWarehouseCode
        {
            get { return this.GetProperty(InWarehouseCodeProperty); }
            set { this.SetProperty(InWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// Qty is stored as text, although its label reads as received quantity. A value such as
        /// "12.5" must be parsed to a number before it is summed or compared.
        /// </summary>
        [CYVIVO.ObjectModel.Label("实收数量")]
        public static readonly CYVIVO.Domain.Property<string> QtyProperty = P<ErpTransDirectInf>.Register(e => e.Qty);

        public string Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Per their labels, StockOrgId is the outgoing organization and StockOrgInId the receiving
        /// one. Only the second name shows its direction.
        /// </summary>
        [CYVIVO.ObjectModel.Label("调出组织")]
        public static readonly CYVIVO.Domain.Property<string> StockOrgIdProperty = P<ErpTransDirectInf>.Register(e => e.StockOrgId);

        public string StockOrgId
        {
            get { return this.GetProperty(StockOrgIdProperty); }
            set { this.SetProperty(StockOrgIdProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("调入组织")]
        public static readonly CYVIVO.Domain.Property<string> StockOrgInIdProperty = P<ErpTransDirectInf>.Register(e => e.StockOrgInId);

        public string StockOrgInId
        {
            get { return this.GetProperty(StockOrgInIdProperty); }
            set { this.SetProperty(StockOrgInIdProperty, value); }
        }
    }

    /// <summary>
    /// ConfigMeta maps the entity to INF_ERP_TRANS_DIR through MapAllProperties rather than naming
    /// columns one by one. Unlike the other configs in this folder, it sets no explicit column
    /// length.
    /// </summary>
    internal class ErpTransDirectInfConfig : CYVIVO.MetaModel.EntityConfig<ErpTransDirectInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INF_ERP_TRANS_DIR").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
