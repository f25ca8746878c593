/*
 * Defines the serial-number row of a packing label, mapped to table PACK_LABEL_SN. Each row names
 * its parent NewPackingLabelEx through a required id and carries its own SNState lifecycle value
 * and OnhandState quality value. It also holds warehouse and location ids, LPN, storer, project,
 * task and item id. FHK is a view property read from the parent label's FKH, so it depends on the
 * reference below. Phantoms are enabled and data sync is off, matching the parent label's config.
 */
using System;
using CYVIVO.Api;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;


namespace CYVIVO.Core.Labels
{
    [Serializable]
    [RootEntity]
    public class NewPackingLabelSn : DataEntity
    {
        #region attrs

        /// <summary>
        /// SNState members run 10, 20, up to 60, from Created through Frozen, so the codes leave
        /// gaps between them.
        /// </summary>
        [Label("状态")]
        public static readonly Property<SNState> SNStateProperty = P<NewPackingLabelSn>.Register(e => e.SNState);
        public SNState SNState
        {
            get { return GetProperty(SNStateProperty); }
            set { SetProperty(SNStateProperty, value); }
        }
        #endregion

        #region refs

        /// <summary>
        /// Declared before PackingLabelProperty because that registration receives this field, and
        /// static fields initialize in textual order.
        /// </summary>
        [Label("标签条码")]
        public static readonly IRefIdProperty PackingLabelIdProperty = P<NewPackingLabelSn>.RegisterRefId(e => e.PackingLabelId);
        /// <summary>
        /// Unlike the parent label's ItemId, this id is not nullable, so every serial row must name
        /// a packing label; the getter casts the stored id to double.
        /// </summary>
        public double PackingLabelId
        {
            get => (double)GetRefId(PackingLabelIdProperty);
            set => SetRefId(PackingLabelIdProperty, value);
        }
        public static readonly RefEntityProperty<NewPackingLabelEx> PackingLabelProperty = P<NewPackingLabelSn>.RegisterRef(e => e.PackingLabel, PackingLabelIdProperty);
        public NewPackingLabelEx PackingLabel
        {
            get { return GetRefEntity(PackingLabelProperty); }
            set { SetRefEntity(PackingLabelProperty, value); }
        }
        #endregion

        /// <summary>
        /// Warehouse and location are plain nullable numbers, not references, so no linked entity
        /// is loaded for them.
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double?> WarehouseIdProperty = P<NewPackingLabelSn>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [Label("库位Id")]
        public static readonly Property<double?> StorageLocationIdProperty = P<NewPackingLabelSn>.Register(e => e.StorageLocationId);
        public double? StorageLocationId
        {
            get { return GetProperty(StorageLocationIdProperty); }
            set { SetProperty(StorageLocationIdProperty, value); }
        }

        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<NewPackingLabelSn>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<NewPackingLabelSn>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目")]
        public static readonly Property<string> ProjectNoProperty = P<NewPackingLabelSn>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<NewPackingLabelSn>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// Quality starts at None (1), and a result is recorded as Ok (10) or Ng (20), the two
        /// members in the RESULT category.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<NewPackingLabelSn>.Register(e => e.OnhandState);
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// FHK is resolved through PackingLabel to that label's FKH, so it reflects whichever label
        /// PackingLabelId points at.
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> FHKProperty = P<NewPackingLabelSn>.RegisterView(e => e.FHK, p => p.PackingLabel.FKH);
        public string FHK
        {
            get { return GetProperty(FHKProperty); }
            set { SetProperty(FHKProperty, value); }
        }
        /// <summary>
        /// ItemId here is a plain number rather than a reference like NewPackingLabelEx.ItemId, so
        /// no Item entity is reachable from this row.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<NewPackingLabelSn>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
    }

    internal class NewPackingLabelSnConfig : EntityConfig<NewPackingLabelSn>
    {
        protected override void ConfigMeta()
        {
            #region table & columns

            Meta.MapTable("PACK_LABEL_SN").MapAllProperties();

            #endregion

            #region others

            Meta.EnablePhantoms();

            Meta.DisableDataSync();

            #endregion
        }
    }
}
