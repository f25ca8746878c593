/*
 * Defines the query conditions used when splitting packing labels. There are nine string filters:
 * sales order, production notice, lot, item code, description, VolumeNoSortie, barcode, parent
 * barcode and warehouse. Each filter is a registered property read and written through the base
 * class rather than a field. Fetch applies no filtering itself. It passes the whole criteria
 * object to LabelSplitController.GetCreateLabelSplitModels, resolved from the service container
 * when the query runs, and returns the list that method builds.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    /// <summary>
    /// PackingLabelViewModel names this type in its ConditionQueryType attribute, which makes these
    /// fields the query conditions for that entity.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("库存分卷查询实体")]
    public class PackingLabelCriteria : Criteria
    {
        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<PackingLabelCriteria>.Register(e => e.SaleOrderNo);

        /// <summary>
        /// 销售订单号
        /// </summary>
        public string SaleOrderNo
        {
            // Each accessor pair goes through its static Property registration, so renaming a
            // property also means updating the lambda passed to Register.
            get { return GetProperty(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProdNoteNoProperty = P<PackingLabelCriteria>.Register(e => e.ProdNoteNo);

        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProdNoteNo
        {
            get { return GetProperty(ProdNoteNoProperty); }
            set { this.SetProperty(ProdNoteNoProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<PackingLabelCriteria>.Register(e => e.LotCode);

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabelCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料描述
        /// </summary>
        [Label("物料描述")]
        public static readonly Property<string> DescriptionProperty = P<PackingLabelCriteria>.Register(e => e.Description);

        /// <summary>
        /// 物料描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<PackingLabelCriteria>.Register(e => e.VolumeNoSortie);

        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { this.SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty = P<PackingLabelCriteria>.Register(e => e.No);

        /// <summary>
        /// 条码
        /// </summary>
        public string No
        {
            // No filters on the label's own barcode, while PackageNo filters on the barcode of the
            // package that contains it.
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<PackingLabelCriteria>.Register(e => e.PackageNo);

        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<PackingLabelCriteria>.Register(e => e.WarehouseCode);

        /// <summary>
        /// 仓库
        /// </summary>
        public string WarehouseCode
        {
            // This is a plain string condition. The view model has a property with the same name,
            // but that one is not stored in the table.
            get { return GetProperty(WarehouseCodeProperty); }
            set { this.SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 查询自定义方法
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved on every Fetch instead of being kept in the criteria.
            // Whether empty or null filters are ignored or matched is decided inside
            // GetCreateLabelSplitModels, not here.
            return AppRuntime.Service.Resolve<LabelSplitController>().GetCreateLabelSplitModels(this);
        }
    }
}
