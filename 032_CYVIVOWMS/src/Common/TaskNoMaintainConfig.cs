/*
 * Maps every TaskNoMaintain property to the TASK_NO_MAINTAIN table and enables phantoms for the
 * entity.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    ///任务号维护
    /// </summary>
    internal class TaskNoMaintainConfig : EntityConfig<TaskNoMaintain>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TASK_NO_MAINTAIN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
