/*
 * Supplies the print layer with column names and matching row text for a wave plan bill and three
 * record types under it: wave shipping orders, their details and wave plan details. GetPropertys
 * starts from the base column list and appends a fixed run of names chosen by the requested type.
 * ConverterData starts from the base row text and appends one Separator-terminated value per name
 * for whichever of those types the object casts to. The two methods are paired only by position:
 * the n-th appended name labels the n-th appended value, so any field added, removed or reordered
 * must change in both, in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Printables;
using CYVIVO.Resources.Employees;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Printables
{
    [Serializable]
    [DisplayName("波次计划打印表数据")]
    public class WavePlansBillPrintable : BillPrintable<WavePlan>
    {

        /// <summary>
        /// 表头属性字段列表
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>属性字段列表</returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // ToList gives a new list, so the names added below do not alter the base sequence; a
            // null type or any other type matches no branch and returns the base names only.
            List<string> retList = base.GetPropertys(type).ToList();
            // Exact type equality, so a type derived from WavePlan gets no extra names here, while
            // ConverterData's `as` casts would still match such objects.
            if (type == typeof(WavePlan))
            {
                retList.Add("WarehouseName");
                retList.Add("SowStationCode");
                retList.Add("TurnOveRuleName");
                retList.Add("AssignRuleName");

                // The R_ names label the table name, creator and updater, written after the four
                // warehouse, station and rule values in ConverterData.
                retList.Add("R_TableName");
                retList.Add("R_CreateBy");
                retList.Add("R_UpdateBy");
            }
            if (type == typeof(WaveShippingOrder))
            {
                retList.Add("ShippingOrderNo");
                retList.Add("ShippingOrderState");
                retList.Add("ShippingOrderOrderType");
                retList.Add("ShippingOrderTransaction");
                retList.Add("ShippingOrderPriorityType");
                // Labels the latest ShippingDate among the shipping order's detail lines, which
                // ConverterData computes with Max.
                retList.Add("ShippingDate");
                retList.Add("DeliveryDate");
                retList.Add("CustomerName");
                retList.Add("SupplierName");
                retList.Add("EnterpriseName");
                retList.Add("TransportCompany");
                retList.Add("IsPartShipping");

            }
            if (type == typeof(WaveShippingOrderDetail))
            {
                // Fourteen names here match the fourteen values appended for
                // WaveShippingOrderDetail in ConverterData.
                retList.Add("WaveSOShippingOrderNo");
                retList.Add("DetailLineNo");
                retList.Add("ItemCode");
                retList.Add("ItemName");
                retList.Add("UnitName");
                retList.Add("ExpectQty");
                retList.Add("WaveSODtlTurnOverRule");
                retList.Add("WaveSODtlAssignRule");
                retList.Add("OrderNo");
                retList.Add("AssignQty");
                retList.Add("PickingQty");
                retList.Add("ShippingQty");
                retList.Add("Shipper");
                retList.Add("ShippingDate");

            }
            if (type == typeof(WavePlanDetail))
            {
                // Six names, paired in order with the item code, name, specification model, unit
                // name and the two rule names.
                retList.Add("WavePlanDtlItemCode");
                retList.Add("WavePlanDtlItemName");
                retList.Add("WavePlanDtlSpecificationModel");
                retList.Add("WavePlanDtlUnit");
                retList.Add("WavePlanDtlTurnOverRuleName");
                retList.Add("WavePlanDtlAssignRuleName");
            }
            return retList;
        }



        /// <summary>
        /// 转换行数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>行数据</returns>
        public override string ConverterData(object data)
        {
            // Base text comes first so the appended fields follow the base columns, as the names
            // do in GetPropertys.
            string ret = base.ConverterData(data);
            // Each `as` block runs on its own; an object matching none of the four types returns
            // the base text unchanged.
            var WavePlan = data as WavePlan;
            if (WavePlan != null)
            {
                // A null link yields null, which concatenates as an empty string, so each slot
                // keeps its place: with Warehouse null, SowStation code S1, rule name FIFO and
                // AssignRule null, this appends "", S1, FIFO, "", each followed by Separator.
                ret +=
                    WavePlan.Warehouse?.Code + Separator +
                    WavePlan.SowStation?.Code + Separator +
                    WavePlan.TurnOverRule?.Name + Separator +
                    WavePlan.AssignRule?.Name + Separator;

                // The table name is read from the repository's entity metadata on every WavePlan
                // row, not from the entity itself.
                var entityMeta = RepositoryFactory.Find<WavePlan>().EntityMeta;
               var tableName = entityMeta.TableMeta.TableName;

                ret +=
                    tableName + Separator +
                    WavePlan.CreateBy + Separator +
                    WavePlan.UpdateBy + Separator;

            }

            var WaveShippingOrder = data as WaveShippingOrder;
            if (WaveShippingOrder != null)
            {
                // State and OrderType are read directly. Every value reached through
                // ShippingOrder?. short-circuits to empty when ShippingOrder is null, and that
                // includes the Max over its detail lines.
                ret +=
                    WaveShippingOrder.ShippingOrder?.No + Separator +
                    WaveShippingOrder.State.ToLabel() + Separator +
                    WaveShippingOrder.OrderType.ToLabel() + Separator +
                    WaveShippingOrder.ShippingOrder?.Transaction?.Name + Separator +
                    WaveShippingOrder.ShippingOrder?.PriorityType.ToLabel() + Separator +
                    WaveShippingOrder.ShippingOrder?.ShippingOrderDetailList.Max(p => p.ShippingDate) + Separator +
                    WaveShippingOrder.ShippingOrder?.DeliveryDate + Separator +
                    WaveShippingOrder.ShippingOrder?.Customer?.Name + Separator +
                    WaveShippingOrder.ShippingOrder?.Supplier?.Name + Separator +
                    WaveShippingOrder.ShippingOrder?.Enterprise?.Name + Separator +
                    WaveShippingOrder.ShippingOrder?.TransportCompany + Separator +
                    WaveShippingOrder.ShippingOrder?.IsPartShipping + Separator;
            }

            var WaveShippingOrderDetail = data as WaveShippingOrderDetail;
            if (WaveShippingOrderDetail != null)
            {
                // Apart from the order number, all values go through ShippingOrderDetail?., so a
                // missing detail leaves thirteen empty slots that still end in separators.
                ret +=
                    WaveShippingOrderDetail.WaveShippingOrder?.ShippingOrder?.No + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.LineNo + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.Item?.Code + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.Item?.Name + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.Item?.Unit?.Name + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.ExpectQty + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.TurnOverRule?.Name + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.AssignRule?.Name + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.OrderNo + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.AssignQty + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.PickingQty + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.ShippingQty + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.Shipper + Separator +
                    WaveShippingOrderDetail.ShippingOrderDetail?.ShippingDate + Separator;
            }

            var DetailWavePlanDetail = data as WavePlanDetail;
            if (DetailWavePlanDetail != null)
            {
                // Specification model is read from the linked item, not stored on the wave plan
                // detail.
                ret +=
                    DetailWavePlanDetail.Item?.Code + Separator +
                    DetailWavePlanDetail.Item?.Name + Separator +
                    DetailWavePlanDetail.Item?.SpecificationModel + Separator +
                    DetailWavePlanDetail.Item?.Unit?.Name + Separator +
                    DetailWavePlanDetail.TurnOverRule?.Name + Separator +
                    DetailWavePlanDetail.AssignRule?.Name + Separator;
            }

            // The returned text ends with a Separator, because every appended value is followed by
            // one.
            return ret;

        }

    }

}
