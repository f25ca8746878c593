/*
 * Extends the base printable field list and row text for inventory move headers and details with
 * warehouse, keeper, table, creator, item, lot and location values. GetPropertys names the extra
 * columns, and ConverterData appends the matching values in the same order, each followed by
 * Separator. Names and values must stay aligned whenever either list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Items;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Move
{
	[Serializable]
	[DisplayName("库存移动")]
	public class InventoryMovePrintable : BillPrintable<InventoryMove>
	{
		public override IEnumerable<String> GetPropertys(Type type = null)
		{
			//获取"库存移动"表信息
			var list = base.GetPropertys(type).ToList();
			// The exact type comparison means a null type or a subclass gets only the base list.
			if (type == typeof(InventoryMove))
			{
				list.Add("WarehouseCode");//添加仓库编码 
				list.Add("WarehouseName");//添加仓库名称
				list.Add("EmployeeName");//添加库管员姓名
				list.Add("R_TableName");//添加表名
				list.Add("R_CreateBy");//添加创建人
				list.Add("R_UpdateBy");//添加修改人

			}
			//获取"库存移动明细"表信息
			if (type == typeof(InventoryMoveDetail))
			{
				list.Add("ItemCode");//添加物品编码
				list.Add("ItemName");//添加物品名称
				list.Add("ItemDesc");//添加物品描述
				list.Add("UnitCode");//添加单位编码
				list.Add("LotCode");//添加批次号
				list.Add("SourceLocCode");//添加源库位编码
				list.Add("SourceLocName");//添加源库位名称
				list.Add("TargetLocCode");//添加目标库位编码
				list.Add("TargetLocName");//添加目标库位名称


			}
			return list;
		}

		public override string ConverterData(Object data)
		{
			var str = base.ConverterData(data);
			if (data is InventoryMove)
			{
				var hr = data as InventoryMove;
				if (hr != null)
				{
					// A missing warehouse or employee yields null, which concatenates as an empty
					// string, so the column slot is still written.
					str += hr.Warehouse?.Code + this.Separator 
                        + hr.Warehouse?.Name + this.Separator 
                        + hr.Employee?.Name + this.Separator;
					// The table name comes from the repository's entity metadata and is looked up
					// again on every header conversion.
					var c = ((RepositoryBase)RepositoryFactory.Find<InventoryMove>()).EntityMeta;
					var _table = c.TableMeta.TableName;
					str += _table + this.Separator+hr.CreateBy + this.Separator + hr.UpdateBy + this.Separator;
				}
			}
			if (data is InventoryMoveDetail)
			{
				var hrd = data as InventoryMoveDetail;
				if (hrd != null)
				{
					// Item is cast to Item for the code, name and description, while the unit is
					// read from the uncast reference.
					str += ((Item)hrd.Item)?.Code + this.Separator
                        + ((Item)hrd.Item)?.Name + this.Separator
                        + ((Item)hrd.Item)?.Description + this.Separator
			       		+ hrd.Item?.Unit?.Code + this.Separator
						+ hrd.Lot?.Code + this.Separator	
						+ hrd.SourceLocation?.Code + this.Separator
						+ hrd.SourceLocation?.Name + this.Separator	
						+ hrd.TargetLocation?.Code + this.Separator
						+ hrd.TargetLocation?.Name + this.Separator;						
				}
			}

			return str;
		}
	}
}
