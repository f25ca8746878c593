/*
 * Before a customer is created or changed, saves any edited label template held in the unmapped
 * TemSetting property and points the customer's PrintSettingId at it.
 */
using System.ComponentModel;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;

namespace CYVIVO.Elec.MES.Customers
{
    /// <summary>
    ///  客户保存前需要保存打印设置
    /// </summary>
    [DisplayName("客户保存前需要保存打印设置")]
    [Description("客户保存前需要保存打印设置")]
    public class CustomerPrintSubmitting : OnSubmitting<Customer>
    {
        /// <summary>
        ///  客户保存前需要保存打印设置
        /// </summary>
        /// <param name="entity">客户实体</param>
        /// <param name="e">客户保存前事件实体参数</param>
        protected override void Invoke(Customer entity, EntitySubmittingEventArgs e)
        {
            // Other submit actions leave the template untouched.
            if (e.Action == SubmitAction.Create || e.Action == SubmitAction.Change)
            {
                var obj = entity.GetProperty(CustomerExtension.TemSettingProperty);
                // A null or Unchanged template saves nothing and keeps the existing
                // PrintSettingId.
                if (obj != null && obj.PersistenceStatus != PersistenceStatus.Unchanged)
                {
                    RepositoryFactory.Save(obj);
                    obj.MarkSaved();
                    // Runs after Save, so the id copied is the saved template's.
                    entity.SetPrintSettingId(obj.Id);
                }
            }
        }
    }
}
