/*
 * Defines the storage-area download row, labelled as the storage area intermediate table, with
 * Code, Name and WarehouseCode as registered string properties read and written through
 * GetProperty and SetProperty, and maps all of them to INF_WH_AREA.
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
    [Label("库区中间表")]
    public class StorageAreaInf : DownloadBaseEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StorageAreaInf>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<StorageAreaInf>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// The owning warehouse is held as a plain code string, not as a reference to a
        /// WarehouseInf entity, so this mapping does not enforce that the warehouse exists.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<StorageAreaInf>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

    }

    //Meta config for StorageAreaInf
    internal class StorageAreaInfConfig : EntityConfig<StorageAreaInf>
    {
        protected override void ConfigMeta()
        {
            {
                // Every property becomes a column of INF_WH_AREA, with no exclusions, unlike the
                // transfer-request config.
                this.Meta.MapTable("INF_WH_AREA").MapAllProperties();
                this.Meta.EnablePhantoms();
            }
        }
    }
}
