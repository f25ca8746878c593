/*
 * Declares two validation rules. UndeleteCategory blocks deleting a category that any PdaMenu
 * still references through CategoryId. CategoryPictureRequiredRule marks whichever byte-array
 * property it is attached to as broken when that property is null or empty.
 */
using System;


using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Events;
using CYVIVO.ManagedProperty;

using System.ComponentModel;

using CYVIVO.Domain.Validation;

namespace CYVIVO.Rbac.PDAMenus
{
    /// <summary>
    /// PDA菜单分类验证规则
    /// </summary>
    [DisplayName("PDA菜单分类验证规则")]
    [Description("关联PDA菜单不能删除")]
    public class UndeleteCategory : NoReferencedRule<PdaMenu>
    {
        public UndeleteCategory()
        {
            // Registers PdaMenu.CategoryIdProperty as the reference column checked for existing
            // menus.
            Properties.Add(PdaMenu.CategoryIdProperty);
        }
    }

    /// <summary>
    /// 分类图片非空验证规则
    /// </summary>
    [DisplayName("分类图片非空验证规则")]
    [Description("分类图片不能为空")]
    public class CategoryPictureRequiredRule : ValidationRule
    {
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var property = e.Property;

            // The "as Byte[]" cast yields null for a value of any other type, so such a property
            // always breaks this rule.
            var value = ((IManagedPropertyObject)entity).GetProperty(property) as Byte[];

            if (value == null || value.Length == 0)
            {
                e.BrokenDescription = "图片不能为空！";
            }
        }
    }
}
