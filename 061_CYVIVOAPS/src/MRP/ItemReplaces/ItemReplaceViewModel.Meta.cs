/*
 * Configures ItemReplaceViewModel as a view built from a query rather than a table. Each
 * replacement header is joined to the process tech order BOM lines that share its ItemId, and to
 * its own replacement details. The selected columns are aliased as underscored forms of the view
 * model's property names, and MapAllProperties then maps them.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.CSM.Customers;

namespace CYVIVO.APS.MRP.ItemReplaces
{

    /// <summary>
    /// APS物料替代VIEW
    /// </summary>
    internal class ItemReplaceViewModelEntityConfig : EntityConfig<ItemReplaceViewModel>
    {
        /// <summary>
        /// 实体元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // t1 is the header, t2 the BOM line and t3 the detail. A header whose item sits on 2
            // BOM lines and that has 3 details yields 2 × 3 = 6 rows. Factory_Id is read from
            // PlantId, and Group_Code is fixed to an empty string.
            Func<IQuery> viewBuilder = () => DB.Query<CYVIVO.APS.Kitting.ItemReplaces.ItemReplace>("z1")
                    .Join<ProcessTechOrderBom>("z2", (a, b) => a.ItemId == b.ItemId)
                    .Join<CYVIVO.APS.Kitting.ItemReplaces.ItemReplace, CYVIVO.APS.Kitting.ItemReplaces.ItemReplaceDetail>("z3", (e, f) => e.Id == f.ItemReplaceId)
                    .Select<ProcessTechOrderBom, CYVIVO.APS.Kitting.ItemReplaces.ItemReplaceDetail>
                    ((t1, t2, t3) => new
                    {
                        Process_Tech_Order_Id = t2.ProcessTechOrderId,
                        State = t1.State,
                        Item_Id = t1.ItemId,
                        Product_Id = t1.ProductId,
                        Customer_Id = t1.CustomerId,
                        Factory_Id = t1.PlantId,
                        Max_Quantity = t1.MaxQuantity,
                        Max_Item_Count = t1.MaxItemCount,
                        Replace_Item_Id = t3.ItemId,
                        Prority = t3.Prority,
                        Replace_Rate = t3.ReplaceRate,
                        Group_Code = string.Empty
                    }).ToQuery();
            // 映射所有的实体属性
            Meta.MapView(viewBuilder).MapAllProperties();
            Meta.IsTreeEntity = false;
        }
    }




}
