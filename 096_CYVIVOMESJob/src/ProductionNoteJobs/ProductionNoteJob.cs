/*
 * Scheduled job that creates grass silk production notes, capped by a work order count taken from
 * its parameter. CreateProdNoteJobParameter stores that count as a managed property that defaults
 * to 100, and its view config shows the count with a label. CreateProductionNoteJob passes the
 * count to ProductionNoteController.CreateProductionNotes and judges success by the returned error
 * text.
 */
using System;
using CYVIVO.Services;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.Storages;
using System.Linq.Expressions;
using CYVIVO.Common.Schdules;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.Messages;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Job.ProductionNoteJobs
{
    [Serializable]
    [RootEntity]
    [Label("自动创建草丝生产通知单调度参数")]
    public class CreateProdNoteJobParameter : JobParameter
    {
        /// <summary>
        /// 工单查询条数
        /// </summary>
        [Label("查询工单条数")]
        public static readonly Property<int> CountProperty = P<CreateProdNoteJobParameter>.Register(e => e.WorkOrderCount);

        /// <summary>
        /// 工单查询条数
        /// </summary>
        public int WorkOrderCount
        {
            get
            {
                return GetProperty(CountProperty);
            }
            set
            {
                SetProperty(CountProperty, value);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CreateProdNoteJobParameter()
            : base()
        {
            // This default of 100 matches the fallback in CreateProductionNoteJob, so a freshly
            // built parameter and a missing one query the same number of work orders.
            this.WorkOrderCount = 100;
        }
    }

    /// <summary>
    /// <see cref="CreateProdNoteJobParameter"/>的视图配置。
    /// </summary>
    public class CreateProdNoteJobParameterViewConfig : WebViewConfig<CreateProdNoteJobParameter>
    {
        /// <summary>
        /// 数据格式配置方法
        /// </summary>
        protected override void ConfigView()
        {
            View.Property(p => p.WorkOrderCount).HasLabel("查询工单条数").Show();
        }

        /// <summary>
        /// 详细数据格式配置方法
        /// </summary>
        protected override void ConfigDetailsView()
        {
            View.Property(p => p.WorkOrderCount).HasLabel("查询工单条数").Show();
        }
    }

    [Job("自动创建草丝生产通知单调度", typeof(CreateProdNoteJobParameter))]
    public class CreateProductionNoteJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog(string.Format("当前组织[{0}]，当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
            try
            {
                // This value is used when param is null or is not a CreateProdNoteJobParameter.
                int workOrderCount = 100;

                CreateProdNoteJobParameter mJobParameter = param as CreateProdNoteJobParameter;
                if (mJobParameter != null)
                {
                    workOrderCount = mJobParameter.WorkOrderCount;
                }

                String errorMessage = "";
                int count = AppRuntime.Service.Resolve<ProductionNoteController>().CreateProductionNotes(workOrderCount, out errorMessage);
                // Success is decided only by an empty error message, not by the count, so a run
                // that creates zero notes without error is still logged as successful.
                if (errorMessage.IsNullOrEmpty())
                {
                    // The count fills the {0} placeholder, so a count of 5 appears in the log as
                    // [5].
                    AddLog("调度执行成功,生成了[{0}]条生产通知单".L10nFormat(count));
                }
                else
                {
                    AddLog("调度执行失败，错误信息: " + errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Thrown exceptions are logged with the same prefix as a returned error message,
                // so the log alone does not show which of the two paths failed.
                AddLog("调度执行失败，错误信息: " + ex.Message);
            }
        }
    }
}
