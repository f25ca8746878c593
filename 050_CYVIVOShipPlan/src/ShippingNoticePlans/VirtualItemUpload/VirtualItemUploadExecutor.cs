/*
 * Runs the virtual-item upload chain over each qualifying shipping notice plan. Run loads the
 * plans once. For each plan it creates a fresh UploadContext and passes it through the uploaders
 * in the order SetNext added them. The context's latest response is shared between steps.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Services;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.ShipPlan.ShippingNoticePlans.VirtualItemUpload
{
    class VirtualItemUploadExecutor
    {
        private readonly List<VirtualItemUploader> jobs;
        internal VirtualItemUploadExecutor()
        {
            this.jobs = new List<VirtualItemUploader>();
        }

        /// <summary>
        /// 获取符合上传条件的计划单
        /// </summary>
        /// <returns></returns>
        private EntityList<ShippingNoticePlan> GetVirtualItemPlans()
        {
            var statusCatalogs = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList("VIRTUAL_ITEM");
            var codes = statusCatalogs.Select(t => t.Code);

            // A plan qualifies only when its item code is in the VIRTUAL_ITEM catalog, its State
            // is audited, its ErpStatus equals the literal shown, and it is a notice plan.
            var list = DB.Query<ShippingNoticePlan>()
                .Where(t => codes.Contains(t.Item.Code))
                .Where(t => t.State == DeliveryState.Aduited)
                .Where(t=>t.ErpStatus=="审核")
                .Where(t => t.IsNoticePlan).ToList();
            return list;
        }


        /// <summary>
        /// 创建任务链
        /// </summary>
        /// <param name="uploader"></param>
        /// <returns></returns>
        internal VirtualItemUploadExecutor SetNext(VirtualItemUploader uploader)
        {

            this.jobs.Add(uploader);
            return this;
        }

        internal List<string> Run()
        {
            var plans = GetVirtualItemPlans();
            List<string> errMsg1 = new List<string>();
            foreach (var plan in plans)
            {
                UploadContext context = new UploadContext { Data = plan };
                foreach (var job in this.jobs)
                {
                    // IsSuccess is true before any response exists, so the first job always runs;
                    // after a failure the loop goes on but skips every later job.
                    if(context.IsSuccess)
                    {
                        job.Execute(context);
                    }
                }
                // The message is added on success too, as an empty string, so the list has one
                // entry per plan in query order.
                errMsg1.Add(context.ErrorMsg);
            }
            return errMsg1;

        }

    }
}
