/*
 * Extends the generic bill printer for WorkOrder by adding nineteen R_ field names and writing
 * nineteen matching values. GetPropertys adds the names, and ConverterData appends the values to
 * the base output with Separator after each one. Fields are matched by position, so both methods
 * must list them in the same order.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Core.Items;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单打印类
    /// </summary>
    [Serializable]
    [DisplayName("工单打印")]
    public class WorkOrderPrintable : BillPrintable<WorkOrder>
    {
        /// <summary>
        /// 重写获取需显示属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<String> GetPropertys(Type type = null)
        {
            // The base names are copied into a new list, so appending here does not change what
            // the base returned. When type is null or any type other than WorkOrder, the base list
            // is returned as it is.
            List<string> propertys = base.GetPropertys(type).ToList();
            if(type == typeof(WorkOrder))
            {
                // These names are in the same order as the values written in ConverterData, and
                // adding or moving one means changing both places.
                propertys.Add("R_ProductCode");
                propertys.Add("R_ProductName");
                propertys.Add("R_ProductSpecificationModel");
                propertys.Add("R_Type");
                propertys.Add("R_State");
                propertys.Add("R_CustomerName");
                propertys.Add("R_FConveyDate");
                propertys.Add("R_PlanBeginDate");
                propertys.Add("R_PlanEndDate");
                propertys.Add("R_WorkOrderTypeEnum");
                propertys.Add("R_ActuStartDate");
                propertys.Add("R_ActuFinishDate");
                propertys.Add("R_WorkShopName");
                propertys.Add("R_ResourceName");
                propertys.Add("R_MakerName");
                propertys.Add("R_MakeDate");
                propertys.Add("R_Source");
                propertys.Add("R_Factory");
                propertys.Add("R_RoutingVersion");
            }

            return propertys;
        }
        /// <summary>
        /// 重写根据属性转换数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // The base output comes first, and the work order fields are appended after it, in the
            // same order as the names in GetPropertys.
            string convertData = base.ConverterData(data);
            if (data is WorkOrder)
            {
                WorkOrder byData = data as WorkOrder;

                string state = string.Empty;
                string routingVersion = string.Empty;
                
                // A paused order gets the 暂停 suffix on its state label only when its state is
                // Created or Released. For any other state, the plain label is used even when the
                // order is paused.
                if (byData.IsPause == YesNo.Yes && (byData.State == Core.WorkOrders.WorkOrderState.Created || byData.State == Core.WorkOrders.WorkOrderState.Released))
                    state = byData.State.ToLabel() + "暂停";
                else
                    state = byData.State.ToLabel();

                // The routing text is written only when the version id is set and both Version and
                // Routing are loaded. For example, routing "R1" with version "V2" gives "R1(V2)".
                // Otherwise the field is left empty.
                if (byData.VersionId.HasValue && byData.Version != null && byData.Version.Routing != null)
                    routingVersion = byData.Version.Routing.Name + "(" + byData.Version.Name + ")"; 

                // Every value, including the last, is followed by Separator. A null reference or a
                // null date becomes an empty field through ?. and concatenation, so the positions
                // still line up. PlanBeginDate, PlanEndDate and MakeDate are formatted directly,
                // while the nullable dates are formatted only when set.
                convertData = convertData + byData.Product?.Code + this.Separator + byData.Product?.Name + this.Separator
                    + byData.Product?.SpecificationModel + this.Separator + byData.Type.ToLabel() + this.Separator
                    + state + this.Separator + byData.Customer?.Name + this.Separator + byData.FConveyDate?.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator
                    + byData.PlanBeginDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator + byData.PlanEndDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator
                    + byData.WorkOrderTypeEnum?.ToLabel() + this.Separator + byData.ActuStartDate?.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator
                    + byData.ActuFinishDate?.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator
                    + byData.WorkShop?.Name + this.Separator + byData.Resource?.Name + this.Separator + byData.Maker?.Name + this.Separator + byData.MakeDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator
                    + byData.Source.ToLabel() + this.Separator + byData.Factory?.Name + this.Separator + routingVersion + this.Separator;
            }
            // For data that is not a WorkOrder, the base output is returned unchanged.
            return convertData;
        }
    }
}
