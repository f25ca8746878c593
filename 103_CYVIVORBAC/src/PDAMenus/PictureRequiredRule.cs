/*
 * Fails validation when the byte-array property the rule is attached to is null or has zero
 * length, and sets a fixed message.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.Rbac.PDAMenus
{
    [DisplayName("图片非空验证规则")]
    [Description("图片不能为空")]
    public class PictureRequiredRule : ValidationRule
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            IManagedProperty p = e.Property;
            // The as cast turns a value of any other type into null, so such values fail as well.
            byte[] pictureValue = entity.GetProperty(p) as byte[];
            if (pictureValue == null || pictureValue.Length == 0)
            {
                e.BrokenDescription = "图片不能为空！";
            }
        }
    }
}
