/*
 * Defines the read-only view behind the MRP demand detail history report. Each history demand
 * detail row is left-joined to its supply/demand relation rows and, through them, to the supply
 * history rows, and a flat set of detail, allocation and supply columns is projected. The
 * resulting query becomes the view source for MrpHisDemandDetailViewModel, all of its properties
 * are mapped onto that view, and the entity is marked as a non-tree entity.
 */
namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Query;
    using CYVIVO.MetaModel;

    /// <summary>
    /// Mrp历史需求价表实体类的配置类
    /// </summary>
    internal class MrpHisDemandDetailViewModelEntityConfig : EntityConfig<MrpHisDemandDetailViewModel>
    {
        /// <summary>
        /// 重写配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // Both joins are left joins, so a detail row with no relation rows still appears, with
            // its relation and supply columns empty. A detail linked to, say, three relation rows
            // appears three times, with the same Id each time. Several columns share a source: Id
            // and History_Demand_Detail_Id both come from dtl.Id, both date columns come from
            // rel.SupplyDate, and both Kitting_Qty and Supply_Qty come from rel.SupplyQty. The
            // query is handed to MapView as a delegate rather than as an already built query.
            Func<IQuery> cfg = () => DB.Query<MrpAssignHistoryDemandDetail>("dtl")
                .LeftJoin<MrpAssignHistoryDemandDetail, MrpSupplyDemandHistoryRelation>("rel", (dtl, rel) => dtl.Id == rel.HistoryDemandDetailId)
                .LeftJoin<MrpSupplyDemandHistoryRelation, MrpAssignHistorySupply>("su", (re, su) => re.HistorySupplyId == su.Id)
                .Select<MrpSupplyDemandHistoryRelation, MrpAssignHistorySupply>((dtl, rel, su) => new
                {
                    // 分配历史需求表ID
                    Id = dtl.Id,
                    // 分配历史表  外键
                    History_Demand_Id = dtl.HistoryDemandId,
                    // 分配历史需求表ID,外键
                    History_Demand_Detail_Id = dtl.Id,
                    // 齐套件
                    Item_Id = dtl.ItemId,
                    // 齐套件 颜色
                    Item_Ext_Prop_Name = dtl.ItemExtPropName,
                    // 每件装配量
                    Unit_Qty = dtl.UnitQty,
                    // 预计分配日期
                    Expect_Kitting_Date = rel.SupplyDate,
                    // 是否影响齐套
                    Is_Affect_Kitting = dtl.IsAffectKitting,
                    // 齐套状态
                    Kitting_State = dtl.KittingState,
                    // 未齐套量
                    No_Kitting_Qty = dtl.KittingQty,
                    // 分配量
                    Kitting_Qty = rel.SupplyQty,
                    // 需求量
                    Demand_Qty = dtl.DemandQty,
                    // 供应单号
                    Supply_Order_Code = su.SupplyOrderCode,
                    // 供应行号,
                    Supply_Line_No = su.SupplyLineNo,
                    // 供应历史表对应基准号,
                    Special_No = su.SpecialNo,
                    // 供应货品编码,
                    Supply_Item_Id = su.ItemId,
                    // 供应货品辅助属性,
                    Supply_Item_Ext_Prop_Name = su.ItemExtPropName,
                    // 分配执行次数,
                    Execute_No = rel.ExecuteNo,
                    // 供应子项日期,
                    Supply_Date = rel.SupplyDate,
                    // 供应量(非基本单位),
                    Supply_Qty = rel.SupplyQty,
                    // 分配依据,
                    Assign_Basis = rel.AssignBasis,
                    // 现有量,
                    Cur_Available_Qty = rel.CurAvailableQty,
                    // 供应商名称,
                    Supplier_Name = su.Supplier.Name,
                    //仓库名称
                    Warehouse_Name = su.Warehouse.Name,
                    // 供应来源类型(已采购/已入库),
                    Supply_Source_Type = su.SupplySourceType,
                    // 预计到货日期,
                    Expected_Delivery_Date = su.ExpectedDeliveryDate,
                    // 采购提前期,
                    Purchase_Advance = su.PurchaseAdvance,
                    // 采购日期,
                    Purchase_Date = su.PurchaseDate,
                    // 到货日期,
                    Arrival_Date = su.ArrivalDate,
                    // 可用量,
                    Available_Qty = su.AvailableQty,
                })
                .ToQuery();
            // MapView takes the query delegate from above, and its result is passed to
            // MapAllProperties, which maps every view model property onto that view.
            this.Meta.MapAllProperties(this.Meta.MapView(cfg));
            // Marks the rows as a flat list, without any parent/child tree structure.
            this.Meta.IsTreeEntity = false;
        }
    }

}
