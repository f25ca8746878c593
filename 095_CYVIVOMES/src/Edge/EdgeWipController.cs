/*
 * Builds three kinds of edge messages (work order info, barcodes to print and packing codes), each
 * as an anonymous object serialized to JSON, and sends them all through one private Publish step.
 * Publish gives each message a new id and pushes it to the message-queue event bus; if that
 * throws, it records the failure through IEdgeErrorMessageDao instead of rethrowing, so callers
 * always get the message back.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Core.DispatchTasks;
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.Barcodes;
using CYVIVO.MES.Edge.Models;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;

namespace CYVIVO.MES.Edge
{
    /// <summary>
    /// 在制品信息发往边缘端：工单、打印条码、包装条码各成一条边缘消息，经消息队列发布；发布失败的记为边缘消息异常
    /// </summary>
    public class EdgeWipController : DomainController
    {
        /// <summary>
        /// 工单信息（工单的产品、计划数与状态）
        /// </summary>
        public virtual EdgeMessage CreateAndPublishWipWoInfo(WorkOrderInfo info)
        {
            // When no work order is found, the number falls back to info.WorkOrderNo and product,
            // plan quantity and state are sent as null.
            var wo = RF.GetById<WorkOrder>(info.WorkOrderId);
            return Publish("WipWoInfo", new
            {
                info.MsgType,
                info.WorkOrderId,
                WorkOrderNo = wo?.No ?? info.WorkOrderNo,
                ProductCode = wo?.ProductCode,
                PlanQty = wo?.PlanQty,
                State = wo?.State
            });
        }

        /// <summary>
        /// 待打印的产品条码
        /// </summary>
        public virtual EdgeMessage CreateAndPublishWipBarcodeInfo(PrintBarcodeInfo info)
        {
            // Only each barcode's Sn is sent; a null BarcodeList makes Select throw before
            // anything is published.
            return Publish("WipBarcodeInfo", new { info.MsgType, info.WorkOrderNo, Barcodes = info.BarcodeList.Select(p => p.Sn).ToList() });
        }

        /// <summary>
        /// 包装条码及其产品条码
        /// </summary>
        public virtual EdgeMessage CreateAndPublishWipPackCodeInfo(PackingBarcodeInfo info)
        {
            return Publish("WipPackCodeInfo", new { info.MsgType, info.WorkOrderNo, info.PackingCode, info.Barcodes });
        }

        private EdgeMessage Publish(string name, object data)
        {
            var message = new EdgeMessage { MsgId = Guid.NewGuid().ToString("N"), Name = name, Body = JsonConvert.SerializeObject(data) };
            try
            {
                // Blocks on the asynchronous publish so a failure surfaces here as an exception
                // and is recorded below.
                AppRuntime.MQueueEventBus.PublishAsync(message).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                AppRuntime.Service.Resolve<IEdgeErrorMessageDao>().CreateErrorMessage(message.MsgId, ex.Message, name, message.Body);
            }
            return message;
        }
    }
}
