/*
 * Describes one record of the intermediate table that receives downloaded other-outbound
 * documents. Header values (number, type, organization, department, date, notes, modify date) and
 * detail-line values (entry id, row number, warehouse, item, quantity, lot, picker, line note) sit
 * side by side in a single flat entity. Each value is a static Property registered through
 * P<ErpOtherOutSOInf>.Register and read or written through GetProperty and SetProperty.
 * ErpOtherOutSOInfConfig binds the entity to table INF_ERP_OTHER_OUT_SO. Dates and quantities are
 * held as strings, so any parsing happens in the code that consumes the record.
 */
using CYVIVO;
using CYVIVO.MES;
using CYVIVO.Tech;
using CYVIVO.EventMessages;
using CYVIVO.PO;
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
    /// 其他出库下载中间表
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("其他出库下载中间表")]
    [Serializable]
    public class ErpOtherOutSOInf : DownloadBaseEntity
    {
        #region 属性
        /// <summary>
        /// 单据编号
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> NoProperty = P<ErpOtherOutSOInf>.Register(e => e.No);
        /// <summary>
        /// 单据编号
        /// </summary>
        public string No
        {
            // No backing field is used: the value lives under NoProperty, and every property below
            // follows the same get/set pattern through its own registered Property.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Document type as free text; nothing here restricts it to a fixed set of codes.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<string> BillTypeProperty = P<ErpOtherOutSOInf>.Register(e => e.BillType);
        public string BillType
        {
            get { return GetProperty(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }

        /// <summary>
        /// 申请组织
        /// </summary>
        [Label("申请组织")]
        public static readonly Property<string> FStockOrgIdProperty = P<ErpOtherOutSOInf>.Register(e => e.FStockOrgId);
        /// <summary>
        /// 申请组织
        /// </summary>
        public string FStockOrgId
        {
            get { return GetProperty(FStockOrgIdProperty); }
            set { SetProperty(FStockOrgIdProperty, value); }
        }

        /// <summary>
        /// 领用部门
        /// </summary>
        [Label("领用部门")]
        public static readonly Property<string> FDeptIdProperty = P<ErpOtherOutSOInf>.Register(e => e.FDeptId);
        /// <summary>
        /// 领用部门
        /// </summary>
        public string FDeptId
        {
            get { return GetProperty(FDeptIdProperty); }
            set { SetProperty(FDeptIdProperty, value); }
        }

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<string> FDateProperty = P<ErpOtherOutSOInf>.Register(e => e.FDate);
        /// <summary>
        /// 日期
        /// </summary>
        public string FDate
        {
            // The date stays a string; the setter neither parses nor validates it, so whatever
            // format arrives is kept unchanged.
            get { return GetProperty(FDateProperty); }
            set { SetProperty(FDateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> FNoteProperty = P<ErpOtherOutSOInf>.Register(e => e.FNote);
        /// <summary>
        /// 备注
        /// </summary>
        public string FNote
        {
            // The setter accepts a note of any length, while the config gives the FNote column a
            // length of 240.
            get { return GetProperty(FNoteProperty); }
            set { SetProperty(FNoteProperty, value); }
        }
        /// <summary>
        /// 修改日期
        /// </summary>
        [Label("修改日期")]
        public static readonly Property<string> FModifyDateProperty = P<ErpOtherOutSOInf>.Register(e => e.FModifyDate);
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate
        {
            get { return GetProperty(FModifyDateProperty); }
            set { SetProperty(FModifyDateProperty, value); }
        }

        /// <summary>
        /// Identifier of the detail line; together with the header No it lets a single record name
        /// both the document and its line.
        /// </summary>
        [Label("明细内码")]
        public static readonly Property<string> FEntryIdProperty = P<ErpOtherOutSOInf>.Register(e => e.FEntryId);
        public string FEntryId
        {
            get { return GetProperty(FEntryIdProperty); }
            set { SetProperty(FEntryIdProperty, value); }
        }

        /// <summary>
        /// Row number kept as text: compared as strings, "10" sorts before "2", so convert it
        /// before ordering lines numerically.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> SeqProperty = P<ErpOtherOutSOInf>.Register(e => e.Seq);
        public string Seq
        {
            get { return GetProperty(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }

        [Label("收货仓库")]
        public static readonly Property<string> FStockIdProperty = P<ErpOtherOutSOInf>.Register(e => e.FStockId);
        public string FStockId
        {
            get { return GetProperty(FStockIdProperty); }
            set { SetProperty(FStockIdProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ErpOtherOutSOInf>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Quantity kept as a string, so a value such as "12.5" must be parsed by the reader; no
        /// sign or range check is made here.
        /// </summary>
        [Label("实收数量")]
        public static readonly Property<string> QtyProperty = P<ErpOtherOutSOInf>.Register(e => e.Qty);
        public string Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("批号")]
        public static readonly Property<string> LotCodeProperty = P<ErpOtherOutSOInf>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("领料人")]
        public static readonly Property<string> PickerProperty = P<ErpOtherOutSOInf>.Register(e => e.Picker);
        public string Picker
        {
            get { return GetProperty(PickerProperty); }
            set { SetProperty(PickerProperty, value); }
        }

        /// <summary>
        /// Line-level note beside the header FNote; its column gets the same 240 length in the
        /// config.
        /// </summary>
        [Label("Erp明细备注")]
        public static readonly Property<string> FEntryNoteProperty = P<ErpOtherOutSOInf>.Register(e => e.FEntryNote);
        public string FEntryNote
        {
            get { return GetProperty(FEntryNoteProperty); }
            set { SetProperty(FEntryNoteProperty, value); }
        }

        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<double?> ItemManagerIdProperty = P<ErpOtherOutSOInf>.Register(e => e.ItemManagerId);
        /// <summary>
        /// 物料负责人
        /// </summary>
        public double? ItemManagerId
        {
            // The only nullable numeric property here; the cast to double? matches the registered
            // type, and the config removes it from the column mapping, so it is not one of the
            // values mapped to INF_ERP_OTHER_OUT_SO.
            get { return (double?)GetProperty(ItemManagerIdProperty); }
            set { SetProperty(ItemManagerIdProperty, value); }
        }

        /// <summary>
        /// WMS仓库编码
        /// </summary>
        [Label("WMS仓库编码")]
        public static readonly Property<string> WmsWhCodeProperty = P<ErpOtherOutSOInf>.Register(e => e.WmsWhCode);
        /// <summary>
        /// WMS仓库编码
        /// </summary>
        public string WmsWhCode
        {
            // Warehouse code on the WMS side, carried next to the ERP-side FStockId on the same
            // record.
            get { return (string)GetProperty(WmsWhCodeProperty); }
            set { SetProperty(WmsWhCodeProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Metadata for ErpOtherOutSOInf: ConfigMeta first maps every registered property to a column
    /// of the table, then the following lines adjust individual properties.
    /// </summary>
    internal class ErpOtherOutSOInfConfig : EntityConfig<ErpOtherOutSOInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INF_ERP_OTHER_OUT_SO").MapAllProperties();
            Meta.Property(ErpOtherOutSOInf.FNoteProperty).ColumnMeta.HasLength(240);
            Meta.Property(ErpOtherOutSOInf.FEntryNoteProperty).ColumnMeta.HasLength(240);
            // ItemManagerId is taken back out of the column mapping that MapAllProperties set up.
            Meta.Property(ErpOtherOutSOInf.ItemManagerIdProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
