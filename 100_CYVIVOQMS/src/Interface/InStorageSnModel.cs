/*
 * Defines a serializable root entity with a double Id that holds one serial-numbered unit in
 * storage, together with its order, production, machine, state, location, item and quantity data.
 * Every value follows one pattern: a static Property descriptor is registered through
 * P<InStorageSnModel>.Register with a lambda naming the CLR property. The CLR property's getter
 * and setter then go through GetProperty and SetProperty with that descriptor, so the values sit
 * in the entity's property store rather than in backing fields.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.WMS.Common;

namespace CYVIVO.QMS.Interface
{
    /// <summary>
    /// Entity&lt;double&gt; makes the Id a double, and Serializable lets instances go through
    /// standard .NET serialization.
    /// </summary>
    [Serializable, RootEntity]
    [Label("在库序列号")]
    public class InStorageSnModel : Entity<double>
    {
        /// <summary>
        /// To add a field, copy this pair. The descriptor must be static readonly and registered
        /// with a lambda on the matching CLR property, and both accessors must pass that same
        /// descriptor, or reads and writes land on a different registered property.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<InStorageSnModel>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }


        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<InStorageSnModel>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }


        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<InStorageSnModel>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }


        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty = P<InStorageSnModel>.Register(e => e.VolumeNo);
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }


        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<InStorageSnModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }


        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<InStorageSnModel>.Register(e => e.MachineNo);
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
            set { SetProperty(MachineNoProperty, value); }
        }


        [Label("簇绒机台")]
        public static readonly Property<string> TuftingMachineProperty = P<InStorageSnModel>.Register(e => e.TuftingMachine);
        public string TuftingMachine
        {
            get { return GetProperty(TuftingMachineProperty); }
            set { SetProperty(TuftingMachineProperty, value); }
        }


        /// <summary>
        /// Unlike the string fields around it, the state is typed as SNState, so only values of
        /// that type can be stored here.
        /// </summary>
        [Label("状态")]
        public static readonly Property<SNState> SNStateProperty = P<InStorageSnModel>.Register(e => e.SNState);
        public SNState SNState
        {
            get { return GetProperty(SNStateProperty); }
            set { SetProperty(SNStateProperty, value); }
        }


        /// <summary>
        /// Sn is the only property marked NotDuplicate. As with every other attribute in this
        /// class, that marking sits on the static descriptor and not on the CLR property.
        /// </summary>
        [NotDuplicate]
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<InStorageSnModel>.Register(e => e.Sn);
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }


        [Label("仓库编号")]
        public static readonly Property<string> WarehouseCodeProperty = P<InStorageSnModel>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }


        [Label("库位编号")]
        public static readonly Property<string> StorageLocationCodeProperty = P<InStorageSnModel>.Register(e => e.StorageLocationCode);
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }


        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InStorageSnModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// The parent label is stored as plain text, not as a reference to another entity.
        /// </summary>
        [Label("父标签")]
        public static readonly Property<string> ParentLabelProperty = P<InStorageSnModel>.Register(e => e.ParentLabel);
        public string ParentLabel
        {
            get { return GetProperty(ParentLabelProperty); }
            set { SetProperty(ParentLabelProperty, value); }
        }


        /// <summary>
        /// The quantity is a decimal rather than a floating type, so decimal fractions are kept
        /// exactly.
        /// </summary>
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<InStorageSnModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

    }
}
