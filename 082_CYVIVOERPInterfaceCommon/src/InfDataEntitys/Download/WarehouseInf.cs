/*
 * Defines the warehouse download row, labelled as the warehouse intermediate table, and maps it to
 * INF_WH. WarehouseInf extends DownloadBaseEntity and registers each field as a static Property
 * read and written through GetProperty and SetProperty. Besides code, name, category and short
 * code, it carries the ERP inventory organisation as code, id and name, two ERP status fields held
 * as text, and a picking flag. WarehouseInfConfig maps all of these to columns with no exclusions
 * and enables phantoms.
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
    [Label("仓库中间表")]
    public class WarehouseInf : DownloadBaseEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<WarehouseInf>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WarehouseInf>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Category and SimpleCode are free strings; no allowed set of values is enforced here.
        /// </summary>
        [Label("分类")]
        public static readonly Property<string> CategoryProperty = P<WarehouseInf>.Register(e => e.Category);
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
            set { SetProperty(CategoryProperty, value); }
        }

        [Label("简码")]
        public static readonly Property<string> SimpleCodeProperty = P<WarehouseInf>.Register(e => e.SimpleCode);
        public string SimpleCode
        {
            get { return GetProperty(SimpleCodeProperty); }
            set { SetProperty(SimpleCodeProperty, value); }
        }

        /// <summary>
        /// The ERP inventory organisation is stored three ways, as code, id and name, all strings,
        /// so ErpOrgId is not numeric here even though it is labelled an id.
        /// </summary>
        [Label("ERP库存组织编码")]
        public static readonly Property<string> ErpOrgCodeProperty = P<WarehouseInf>.Register(e => e.ErpOrgCode);
        public string ErpOrgCode
        {
            get { return GetProperty(ErpOrgCodeProperty); }
            set { SetProperty(ErpOrgCodeProperty, value); }
        }

        [Label("ERP库存组织Id")]
        public static readonly Property<string> ErpOrgIdProperty = P<WarehouseInf>.Register(e => e.ErpOrgId);
        public string ErpOrgId
        {
            get { return GetProperty(ErpOrgIdProperty); }
            set { SetProperty(ErpOrgIdProperty, value); }
        }

        [Label("ERP库存组织名称")]
        public static readonly Property<string> ErpOrgNameProperty = P<WarehouseInf>.Register(e => e.ErpOrgName);
        public string ErpOrgName
        {
            get { return GetProperty(ErpOrgNameProperty); }
            set { SetProperty(ErpOrgNameProperty, value); }
        }

        /// <summary>
        /// Disabled status and document status are kept as raw status text; any mapping to an
        /// enabled or approved state has to be done by whoever reads the row.
        /// </summary>
        [Label("禁用状态")]
        public static readonly Property<string> FForbidStatusProperty = P<WarehouseInf>.Register(e => e.FForbidStatus);
        public string FForbidStatus
        {
            get { return GetProperty(FForbidStatusProperty); }
            set { SetProperty(FForbidStatusProperty, value); }
        }

        [Label("单据状态")]
        public static readonly Property<string> FDocumentStatusProperty = P<WarehouseInf>.Register(e => e.FDocumentStatus);
        public string FDocumentStatus
        {
            get { return GetProperty(FDocumentStatusProperty); }
            set { SetProperty(FDocumentStatusProperty, value); }
        }

        /// <summary>
        /// The only non-string field, a non-nullable bool, so a row always holds true or false for
        /// whether the warehouse takes part in picking.
        /// </summary>
        [Label("参与拣货")]
        public static readonly Property<bool> IsJoinPickingProperty = P<WarehouseInf>.Register(e => e.IsJoinPicking);
        public bool IsJoinPicking
        {
            get { return GetProperty(IsJoinPickingProperty); }
            set { SetProperty(IsJoinPickingProperty, value); }
        }
    }

    //Meta config for WarehouseInf
    internal class WarehouseInfConfig : EntityConfig<WarehouseInf>
    {
        protected override void ConfigMeta()
        {
            {
                // All ten properties declared above, including the bool IsJoinPicking, become
                // columns of INF_WH.
                this.Meta.MapTable("INF_WH").MapAllProperties();
                this.Meta.EnablePhantoms();
            }
        }
    }
}
