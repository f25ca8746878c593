/*
 * Runs after a TargetProject is submitted. When the submission deleted the project flagged
 * IsDefault, it asks TargetProjectController to flag another remaining project as the default.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    [DisplayName("目标方案删除后验证默认")]
    [Description("目标方案删除后验证默认")]
    public class TargetProjectOnSubmitted : OnSubmitted<TargetProject>
    {
        protected override void Invoke(TargetProject entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Delete)
            {
                var targetProject = entity as TargetProject;
                // IsDefault is read from the deleted entity's in-memory state.
                if (targetProject.IsDefault)
                {
                    //重设默认的目标方案
                    AppRuntime.Service.Resolve<TargetProjectController>().SetTargetProjectDefault();
                }
            }
        }
    }
}
