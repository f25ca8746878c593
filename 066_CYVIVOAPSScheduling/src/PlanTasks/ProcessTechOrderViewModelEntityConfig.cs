/*
 * Configures the view model as a query-backed view instead of a table of its own. A deferred query
 * left-joins process tech orders to items on the order's item id, projects the selected columns
 * under aliases, and maps the entity's properties onto that view.
 */
using System;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.Items;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
	internal class ProcessTechOrderViewModelEntityConfig : EntityConfig<ProcessTechOrderViewModel>
	{
		/// <summary>
		/// The query is wrapped in a Func, so it is built only when the framework invokes it and
		/// not while this method runs.
		/// </summary>
		protected override void ConfigMeta()
		{
            #region 临时提供报表引擎统计，改为实体视图
            // The query aliases the order table as pt1 and Item as pt2. Each alias spells a
            // property name with underscores between words, for example ProcessTechItemCode
            // becomes Process_Tech_Item_Code. The left join keeps orders with a null or unmatched
            // item id.
            Func<IQuery> func =  () => DB.Query<ProcessTechOrder>("pt1").LeftJoin<Item>("pt2", (a, b) => a.ProcessTechItemId == b.Id)
                                        .Select((pt1, pt2) => new
                                        {
                                            Id = pt1.Id,
                                            Code = pt1.Code,
                                            Qty = pt1.Qty,
                                            Item_Ext_Prop = pt1.ItemExtProp,
                                            Item_Ext_Prop_Name = pt1.ItemExtPropName,
                                            Is_Start_Node = pt1.IsStartNode,
                                            Is_End_Node = pt1.IsEndNode,
                                            Merge_Order_Attr = pt1.MergeOrderAttr,
                                            Raw_Material_Date = pt1.RawMaterialDate,
                                            Crux_Complete_Date = pt1.CruxCompleteDate,
                                            Is_Progress_Complete = pt1.IsProgressComplete,
                                            Transfer_Batch = pt1.TransferBatch,
                                            Batch_Ratio = pt1.BatchRatio,
                                            Transport_Time = pt1.TransportTime,
                                            Product_Order_Id = pt1.ProductOrderId,
                                            Product_Relation = pt1.ProductRelation,
                                            Next_Process_Tech_Order_Id = pt1.NextProcessTechOrderId,
                                            Next_Scheduling_Order_Id = pt1.NextSchedulingOrderId,
                                            Process_Tech_Id = pt1.ProcessTechId,
                                            Resource_Group_Id = pt1.ResourceGroupId,
                                            Process_Tech_Route_Id = pt1.ProcessTechRouteId,
                                            Process_Tech_Item_Id = pt1.ProcessTechItemId,
                                            Order_State = pt1.OrderState,
                                            Suggest_Start = pt1.SuggestStart,
                                            Suggest_End = pt1.SuggestEnd,
                                            Process_Tech_Item_Code = pt2.Code,
                                            Process_Tech_Item_Name = pt2.Name,
                                            Pt_Specification_Model = pt2.SpecificationModel,
                                            Node_Number = pt1.NodeNumber,
                                            Interval_Days = pt1.IntervalDays,
                                            Is_Locked = pt1.IsLocked,
                                        }).ToQuery();
			// MapView receives the query factory, and its result goes straight to
			// MapAllProperties. A property added to the view model should have a matching alias in
			// the Select above.
			Meta.MapAllProperties(Meta.MapView(func));
            #endregion

            // The entity is declared not a tree, so rows are treated as a flat list even though
            // each row carries next-order links.
            Meta.IsTreeEntity = false;
		}
	}
}
