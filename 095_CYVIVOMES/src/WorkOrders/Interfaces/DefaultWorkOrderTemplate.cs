/*
 * Looks up the product item by ID and returns its print template, but first clears the label and
 * packing sub-templates whose entity type is not the matching BarcodePrintable class. The label
 * and packing checks compare against two different BarcodePrintable classes, one from
 * Barcodes.Printables and one from WIP.Moves.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using CYVIVO.Barcodes.Printables;
using CYVIVO.MES.WIP.Moves;

namespace CYVIVO.MES.WorkOrders.Interfaces
{
    /// <summary>
    /// CYVIVO.MES.WorkOrders.Interfaces.DefaultWorkOrderTemplate (CYVIVO.MES.WorkOrders.Interfaces, netstandard2.0)
    /// </summary>
    public class DefaultWorkOrderTemplate : IWorkOrderTemplate
    {
        /// <summary>
        /// 获取工单模板
        /// </summary>
        /// <param name="productId">生产物料的ID</param>
        /// <param name="customerId">是否客户专门模板，如果覆盖模板则会出现没有对应客户专门模板的情形</param>
        /// <returns></returns>
        public LabelPrintTemplate GetWorkOrderTemplate(Double productId, Double? customerId)
        {
            //在额外物料信息里配置

            Item item = RF.GetById<Item>(productId);

            // An unknown product ID gives null, the same result as an item that has no template.
            if (item == null)
                return null;

            LabelPrintTemplate template = item.Template;

            //标签
            if (template != null && template.LabelTemplate != null && template.LabelTemplate.EntityType != typeof(CYVIVO.Barcodes.Printables.BarcodePrintable).GetQualifiedName())
                template.LabelTemplate = null;

            //装箱单
            if (template != null && template.PackingTemplate != null && template.PackingTemplate.EntityType != typeof(CYVIVO.MES.WIP.Moves.BarcodePrintable).GetQualifiedName())
                template.PackingTemplate = null;

            // The result may be null, or a template with one or both sub-templates cleared to
            // null.
            return template;
        }
    }
}
