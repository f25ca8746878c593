using System;
using CYVIVO.Domain;

namespace CYVIVO.View
{
    /// <summary>
    /// 菜单服务：按模块的键或实体类型打开菜单的界面，在表单中打开实体（权限模块实现并登记它）
    /// </summary>
    public interface IMenuService
    {
        /// <summary>在表单中打开实体（视图组为空时为明细视图）</summary>
        void OpenForm(Entity entity, string viewGroup = null);

        /// <summary>在模块中以表单打开实体</summary>
        void OpenForm(string moduleKey, Entity entity, string viewGroup = null);

        /// <summary>打开实体类型所在模块的菜单</summary>
        void OpenModule(Type entityType);

        /// <summary>打开模块的菜单</summary>
        void OpenModule(string moduleKey);
    }
}
