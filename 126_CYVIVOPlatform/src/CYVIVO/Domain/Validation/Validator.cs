/*
 * Gives the interface one way to check an object before it is submitted. Entities are checked by
 * EntityValidator, and any other object gets an empty BrokenRulesCollection. ValidatorActions has
 * only Save, and All is an alias of Save.
 */
namespace CYVIVO.Domain.Validation
{
    /// <summary>
    /// 要验证的操作
    /// </summary>
    public enum ValidatorActions
    {
        /// <summary>保存：按实体的状态（新增、修改、删除）运行规则，含需要保存的子实体</summary>
        Save = 1,

        /// <summary>全部规则</summary>
        All = Save,
    }

    /// <summary>
    /// 验证对象（界面在提交前调用）：实体按它的规则验证（EntityValidator），其它对象没有规则；违反的规则，没有时为空集合
    /// </summary>
    public static class Validator
    {
        /// <summary>对象违反的规则</summary>
        public static BrokenRulesCollection Validate(object target)
            => target is Entity entity ? EntityValidator.Validate(entity) : new BrokenRulesCollection();

        /// <summary>
        /// Entity overload: calls EntityValidator directly, which is the same call the object
        /// overload makes once its type check passes.
        /// </summary>
        public static BrokenRulesCollection Validate(Entity entity, ValidatorActions action = ValidatorActions.Save) => EntityValidator.Validate(entity);
    }
}
