/*
 * Before an item is inserted or updated, sets TemplatureChoice from the unmapped
 * TemplatureChoiceInfoId so the choice is kept in a mapped column. Deletes and other actions are
 * left unchanged.
 */
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.MES.ProduceConfirms.Enum;


namespace CYVIVO.MES.ProduceConfirms
{
    /// <summary>
    /// 首检确认项目保存前事件
    /// </summary>
    [DisplayName("首检确认项目保存前事件")]
    [Description("首检确认项目保存前事件")]
    public class ProdConfirmDetailSubmitting : OnSubmitting<ProdConfirmDetail>
    {
        protected override void Invoke(ProdConfirmDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // A null or empty id clears the choice, so removing the reference also clears the
                // stored value.
                if (string.IsNullOrEmpty(entity.TemplatureChoiceInfoId))
                {
                    entity.TemplatureChoice = null;
                }
                else {
                    // The id must be integer text: "2" becomes (TemplatureChoice)2, while text
                    // that is not an integer makes int.Parse throw FormatException, and the enum
                    // cast does not check that the number is a defined member.
                    entity.TemplatureChoice =(TemplatureChoice)int.Parse(entity.TemplatureChoiceInfoId);
                }
                
            }
        }
    }
}
