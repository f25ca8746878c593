/*
 * Numbers AppMenu versions on submit. On insert of a menu not flagged IsUpLoad, AppHisId becomes
 * the current maximum plus one, starting at 1001 when none exist; on update, a changed Version
 * takes the next number. MenuSubmmited does nothing after a submit.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;

namespace CYVIVO.Rbac.APPMenus
{
    #region Cms Menu初始化

    public class MenuSubmmiting : OnSubmitting<AppMenu>
    {
        protected override void Invoke(AppMenu entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert)
            {
                if (entity.IsUpLoad==false)
                {
                    if (entity.AppDoc.IsDirty)
                    {
                        // Attachments cannot be added in the same insert that creates the menu.
                        throw new ValidationException("请先保存父级数据后再上传子菜单文件!".L10N());
                    }

                    int hisid = AppRuntime.Service.Resolve<AppsMenuController>().GetMaxHisid();
                    // Example: a maximum of 0 becomes 1000, so this first app gets 1001; a maximum
                    // of 1005 gives 1006.
                    if (hisid == 0) hisid = 1000;
                    entity.AppHisId = hisid +1;
                }

            }


            if (e.Action == SubmitAction.Update)
            {
                // Compares against the stored copy; if no stored row is found, nothing is changed.
                AppMenu oldEnity = RF.GetById<AppMenu>(entity.Id);
                if (oldEnity == null) return;
                if (oldEnity.Version != entity.Version)
                {
                    // No 1000 floor here, so a maximum of 0 gives 1.
                    entity.AppHisId = AppRuntime.Service.Resolve<AppsMenuController>().GetMaxHisid() + 1;
                }
            }

        }
    }

    public class MenuSubmmited :  OnSubmitted<AppMenu>
    {
        protected override void Invoke(AppMenu entity, EntitySubmittedEventArgs e)
        {
        }
    }
    #endregion
}
