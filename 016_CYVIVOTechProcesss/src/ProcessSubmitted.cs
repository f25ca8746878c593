/*
 * Runs after a Process is submitted. For inserts and updates of processes whose PrimaryName is
 * Cleaning or MouldandFixture, it passes the entity to
 * ProcessController.CheckPrimaryNameNotDuplicate.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序保存时对产品长期事务是否已存在进行验证
    /// </summary>
	public class ProcessSubmitted : OnSubmitted<Process> 
    {
		#region Method
		protected override void Invoke(Process entity, EntitySubmittedEventArgs e) 
        {
            // Deletes and other submit actions fall through with no check.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                if (entity.PrimaryName == Core.Processs.Enums.ProcessNameEnum.Cleaning || entity.PrimaryName == Core.Processs.Enums.ProcessNameEnum.MouldandFixture)
                {
                    var processController = AppRuntime.Service.Resolve<ProcessController>();
                    processController.CheckPrimaryNameNotDuplicate(entity);
                }
            }
		}
		#endregion
	}
}
