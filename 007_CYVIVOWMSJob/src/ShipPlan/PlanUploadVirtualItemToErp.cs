/*
 * Uploads virtual-item data for a configured batch number to ERP and logs a summary of the
 * outcome. The job stops early when no batch number is set. It runs the upload inside a lock keyed
 * by the job type name and the current inventory org, and derives success and failure counts from
 * the returned strings.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.ShipPlan;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CYVIVO.WMS.Job.ShipPlan
{
    [Job("虚拟物料回传至ERP", typeof(VirturlItemJobParameter))]
    public class PlanUploadVirtualItemToErpJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            var p = param as VirturlItemJobParameter;
            if (p == null || p.BatchNo.IsNullOrEmpty())
            {
                this.AddLog("请先配置批号");
                return;
            }
            string batchNo = p.BatchNo;

            List<string> list = new List<string>();
            using (CYVIVO.Threading.SyncLocker.Lock($"虚拟物料上传ERP-{typeof(PlanUploadVirtualItemToErpJob).FullName}{AppRuntime.InvOrg.ToString()}!"))
            {
                try
                {
                    // Each returned string is one processed record: empty means success, and
                    // non-empty is its error text. Example: ["", "", "x"] logs 3 processed, 2
                    // succeeded and 1 failed with reason x.
                    list = AppRuntime.Service.Resolve<ShippingNoticePlanController>().VirtualItemUploadErp(batchNo);
                }
                catch (Exception ex)
                {
                    this.AddLog("上传失败，错误原因；" + ex.Message);
                    // An exception ends the run after logging, so no summary is written.
                    return;
                }
                this.AddLog(string.Format("上传结束，共处理[{0}]条数据，", list.Count)
                    + string.Format("成功[{0}]条；", list.Where(t => t.IsNullOrEmpty()).Count())
                    + string.Format("失败[{0}],原因：{1}", list.Where(t => t.IsNotEmpty()).Count(), string.Join("；", list.Where(t => t.IsNotEmpty()))));
            }
        }
    }

    #region 参数
    [RootEntity]
    [Serializable]
    public class VirturlItemJobParameter : JobParameter
    {
        /// <summary>
        /// Managed property backing BatchNo; the view config below shows it in view and edit forms.
        /// </summary>
        [Label("批号")]
        public static readonly Domain.Property<string> BatchNoProperty = P<VirturlItemJobParameter>.Register(e => e.BatchNo);

        public string BatchNo
        {
            get { return this.GetProperty(BatchNoProperty); }
            set { this.SetProperty(BatchNoProperty, value); }
        }
    }
    public class VirturlItemJobParameterWebViewConfig : WebViewConfig<VirturlItemJobParameter>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.BatchNo).Show(Domain.ShowInWhere.View | Domain.ShowInWhere.Edit);
        }
    }
    #endregion
}
