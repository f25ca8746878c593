/*
 * Runs when a PdaMenuCategory is submitted. On insert or update it merges ActPicture and
 * InactPicture into Pictures, the only image field that is stored. If either picture is null or
 * empty, Pictures is set to null instead. Other submit actions leave Pictures untouched.
 */
using System;


using CYVIVO.Common;
using CYVIVO.Domain;
using System.ComponentModel;

using CYVIVO.Events;

namespace CYVIVO.Rbac.PDAMenus
{
    /// <summary>
    /// 保存PDA菜单分类事件，保存时直接将选中和非选中状态的图片合并后保存
    /// </summary>
    [DisplayName("保存PDA菜单分类是合并图片保存")]
    [Description("保存PDA菜单分类是合并图片保存")]
    public class PdaMenuCategoryOnSubmitting : OnSubmitting<PdaMenuCategory>
    {
        protected override void Invoke(PdaMenuCategory entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                if (entity.ActPicture != null && entity.ActPicture.Length != 0 && entity.InactPicture != null && entity.InactPicture.Length != 0)
                {
                    //2个图片都有值才保存数据。
                    //合并
                    entity.Pictures = PictureCombine.Combine(entity.ActPicture, entity.InactPicture);
                }
                else
                {
                    entity.Pictures = null;
                }
            }
        }
    }
}
