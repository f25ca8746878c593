/*
 * Defines Warehouse as an ItemLabel subtype with no members of its own, with WarehouseCriteria as
 * its condition query type. It also configures persistence so that its records are stored in
 * ITEM_LABEL, with every inherited property mapped.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Core.Inspections;
using CYVIVO.Common;

using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Resources.Employees;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.DataAuth;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Common;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PQC.GrassSilkBills;

namespace CYVIVO.PQC.GrassSilkBills
{
    /// <summary>
    /// 提仓返检实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(WarehouseCriteria))]
    [Label("提仓返检")]
    public class Warehouse : ItemLabel
    {

    }

    /// <summary>
    /// 提仓返检实体配置类
    /// </summary>
    internal class ItemLabelConfig : EntityConfig<Warehouse>
    {
        protected override void ConfigMeta()
        {

            base.Meta.MapTable("ITEM_LABEL").MapAllProperties();
            // The relation id is a plain nullable column with no foreign-key constraint.
            Meta.Property(ItemLabel.RelationIdProperty).MapColumn().IgnoreFK().IsNullable();
            Meta.Property(ItemLabel.SpecificationProperty).ColumnMeta.HasLength(200);
            // The index on Label serves lookups by label, such as the one the controller makes
            // before creating a warehouse label.
            Meta.Property(ItemLabel.LabelProperty).ColumnMeta.HasIndex();

            Meta.EnablePhantoms(); // 启用影子特性以便为此实体加入审计字段的配置
        }
    }
}
