/*
 * Base command that opens a list module in the workbench for the entity type a subclass supplies,
 * using the command's label as the title.
 */
using System;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 打开实体（<see cref="EntityType"/>）的管理界面：以命令的标签为标题，在工作台中打开实体的列表模块
    /// </summary>
    public abstract class ShowModuleBaseCommand : ClientCommand
    {
        /// <summary>要管理的实体类型</summary>
        public abstract Type EntityType { get; }

        protected override void ExecuteCore()
        {
            // TryAutoLoadData is set, so the module is asked to load its data as it opens.
            ClientRuntime.Workbench.OpenModule(new WPFModuleMeta { Label = this.Label, EntityType = this.EntityType, TryAutoLoadData = true });
        }
    }
}
