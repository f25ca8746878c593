/*
 * Submitted handler for ModuleConfig. After a module with IsInside false is inserted or updated,
 * it makes sure the module has at least one view and that every view has a Read command. Then it
 * saves the views.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.Security;
using CYVIVO.Serialization;

namespace CYVIVO.Mda.Metadatas.Modules.Events
{
    /// <summary>
    /// 模块定义
    /// </summary>
    [DisplayName("生成默认查看")]
    [Description("用户新增模块定义时（自定义界面），生成默认查看")]
    public class ModuleOnSubmitted : OnSubmitted<ModuleConfig>
    {
        /// <summary>
        /// 生成默认查看
        /// </summary>
        /// <param name="entity">模块定义</param>
        /// <param name="e">实体已新增事件对象</param>
        protected override void Invoke(ModuleConfig entity, EntitySubmittedEventArgs e)
        {
            // Other submit actions fall through without changes.
            if (e.Action == SubmitAction.InsertSaved || e.Action == SubmitAction.UpdateSaved)
            {
                //表示自定义界面
                if (entity.IsInside == false)
                {
                    var moduleViews = entity.ModuleViewConfigList;
                    // A default view is created only when there are no views at all. It copies the
                    // module's Key and Label and has an empty EntityType.
                    if (moduleViews.Count == 0)
                    {
                        //默认创建视图
                        var moduleView = new ModuleViewConfig { Key = entity.Key, Label = entity.Label, EntityType = string.Empty };
                        moduleViews.Add(moduleView);
                    }

                    //添加查询方法，视图“查询”方法默认不存在于数据库
                    foreach (var moduleView in moduleViews)
                    {
                        // A Read command is added only if the view lacks one, so repeated saves do
                        // not create duplicates. The new command's Label is the key itself.
                        var queryer = moduleView.CmdConfigList.FirstOrDefault(p => p.Key == SystemOperationKeys.Read);
                        if (queryer == null)
                        {
                            queryer = new CmdConfig { Key = SystemOperationKeys.Read, Label = SystemOperationKeys.Read };
                            moduleView.CmdConfigList.Add(queryer);
                        }
                    }

                    // The whole view list is saved, including views that needed no change.
                    RepositoryFactory.Save(moduleViews);
                }
            }
        }
    }
}
