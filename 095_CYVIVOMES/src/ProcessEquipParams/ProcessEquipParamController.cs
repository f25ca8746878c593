/*
 * Queries equipment parameter view models by process and product model, or by work order, which
 * resolves the model through the order's product and reuses that query, and lists detail rows by
 * process step.
 */
namespace CYVIVO.MES.ProcessEquipParams
{
	using CYVIVO.Domain;
	using CYVIVO.Common;

	public class ProcessEquipParamController : DomainController
	{
        /// <summary>
        /// 通过工艺和机型，获取设备参数
        /// </summary>
		public virtual EntityList<ProcessEquipParamViewModel> GetProcessEquipParamViewModel(double processId, double productModelId)
		{
			// Eager-loads ParamList in the same call so each returned row already carries its
			// parameters.
			return this.Query<ProcessEquipParamViewModel>()
						.Where(p => p.ProcessId == processId && p.ProductModelId == productModelId)
						.ToList(null,
                        new EagerLoadOptions().LoadWith(ProcessEquipParamViewModel.ParamListProperty)
                    );
		}

        /// <summary>
        /// 通过工单（产品机型）和工艺，获取设备参数，并带出工单号
        /// </summary>
		public virtual EntityList<ProcessEquipParamViewModel> GetProcessEquipParamViewModel(CYVIVO.MES.WorkOrders.WorkOrder workOrder, double processId)
		{
			var modelId = workOrder?.Product?.ModelId;
			// A missing order, product or model yields an empty list instead of an exception.
			if (modelId == null) return new EntityList<ProcessEquipParamViewModel>();
			var list = GetProcessEquipParamViewModel(processId, modelId.Value);
			foreach (var item in list)
				item.WorkOrderNo = workOrder.No;
			return list;
		}

        /// <summary>
        /// 通过步骤和资源，显示设备参数信息
        /// </summary>
		public virtual EntityList<ProcessEquipParamDtlViewModel> GetProcessEquipParamDtlViewModel(double stepId, double? resourceId)
        {
			// WhereIf adds the resource filter only when resourceId has a value; a null resourceId
			// returns the rows of every resource on the step.
			return this.Query<ProcessEquipParamDtlViewModel>()
						.Where(p => p.ProcessStepId == stepId)
						.WhereIf(resourceId.HasValue, p => p.ResourceId == resourceId)
						.ToList();
        }
	}
}
