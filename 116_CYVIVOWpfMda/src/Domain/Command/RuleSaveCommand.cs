/*
 * Save command for the entity-rule details view. The button is enabled only while the view model
 * wraps a rule that reports unsaved changes. Executing it validates the rule and throws a
 * ValidationException carrying the localised broken-rule text when anything fails. If validation
 * passes, it runs the base validation and saving hooks, persists the rule through
 * RepositoryFactory, and then resets the view model's persistence status.
 */
using CYVIVO.Wpf.Command;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Controls;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wpf.Mda.Domain.Command
{
    /// <summary>
    /// 保存数据
    /// </summary>
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存数据", GroupType = 10)]
    public class RuleSaveCommand : FormSaveCommand

    {
        /// <summary>
        /// 设置按钮是否可用
        /// </summary>
        public override bool CanExecute(DetailLogicalView view)
        {
            var model = view.Data as EntityRuleViewModel;
            // A null rule disables the button. The rule's own IsDirty flag decides, not the
            // wrapper's status.
            return model.EntityRule != null&&model.EntityRule.IsDirty;
        }

        /// <summary>
        /// 保存处理
        /// </summary>
        public override void Execute(DetailLogicalView view)
        {
            var current = (view.Data as EntityRuleViewModel).EntityRule;
            var saveFlag = true;
            if (current.IsDirty)
            {
                var broken = Validator.Validate(current);
                if (broken.Count > 0)
                {
                    saveFlag = false;
                    throw new ValidationException(broken.ToString().L10N());
                }
            }
            if (saveFlag)
            {

                // The order is the validation hook, then the base saving hook, then the repository
                // save, and finally OnSaved, so the status is reset only after the save call
                // returns.
                OnValidation(view.Current);
                base.OnSaving(view);
                RepositoryFactory.Save(current);
                OnSaved(view);
            }
        }

        /// <summary>
        /// This clears the wrapper's status rather than the rule's. The wrapper is marked modified
        /// by EntityRule_PropertyChanged whenever a rule property changes.
        /// </summary>
        protected override void OnSaved(DetailLogicalView view)
        {
            (view.Data as EntityRuleViewModel).PersistenceStatus = PersistenceStatus.Unchanged;
        }
    }
}
