/*
 * Base entity for the serial-number lines of in-warehouse processing. Each row carries a required
 * line number and the item as an id plus a reference, with ItemCode read through that reference as
 * a get-only view. It also holds an upper-level barcode, the serial number, a quantity and a
 * parent link to the owning InventoryProcess. Subclasses such as OutputSn add their own link on
 * top, and all values live in the managed property store behind the static descriptors.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 库内加工序列号 基类
    /// </summary>
    [RootEntity, Serializable, DisplayMember("LineNo")]
    [Label("库内加工序列号基类")]
    public class ProcessBaseSn : DataEntity
    {
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号"), Required]
        public static readonly Property<string> LineNoProperty = P<ProcessBaseSn>.Register(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Marked Required, which ProcessBaseDetail.LineNo is not; it is also the class's
            // display member.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProcessBaseSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProcessBaseSn>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // ItemId is non-nullable, so each serial row is modelled with an item, and the
            // get-only ItemCode view reads Item.Code through the reference registered on this id.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessBaseSn>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<ProcessBaseSn>.Register(e => e.PackageNo);
        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            // PackageNo and Sn are independent strings; nothing in this class ties a serial to its
            // package, so keeping the two consistent is left to the caller.
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SnProperty = P<ProcessBaseSn>.Register(e => e.Sn);
        /// <summary>
        /// SN
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ProcessBaseSn>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // A non-nullable decimal, so Qty cannot hold null, unlike the nullable quantities on
            // ProcessBaseDetail.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 库内加工
        /// </summary>
        [Label("库内加工")]
        public static readonly IRefIdProperty InventoryProcessIdProperty = P<ProcessBaseSn>.RegisterRefId(e => e.InventoryProcessId, ReferenceType.Parent);
        /// <summary>
        /// 库内加工
        /// </summary>
        public double InventoryProcessId
        {
            // Registered with ReferenceType.Parent, which marks InventoryProcess as the owning
            // parent of the serial row rather than an ordinary lookup; the InventoryProcess
            // reference below resolves through this id.
            get { return GetRefId(InventoryProcessIdProperty); }
            set { SetRefId(InventoryProcessIdProperty, value); }
        }
        /// <summary>
        /// 库内加工
        /// </summary>
        public static readonly RefEntityProperty<InventoryProcess> InventoryProcessProperty = P<ProcessBaseSn>.RegisterRef(e => e.InventoryProcess, InventoryProcessIdProperty);
        /// <summary>
        /// 库内加工
        /// </summary>
        public InventoryProcess InventoryProcess
        {
            get { return GetRefEntity(InventoryProcessProperty); }
            set { SetRefEntity(InventoryProcessProperty, value); }
        }
    }
}
