/*
 * Blocks deleting a BtCmdPrint while any ERP warehouse still references it. During the delete it
 * asks BtCmdPrintController.HasErpWarehouseRelate, and if a reference exists it sets a broken-rule
 * message naming the template Code.
 */
#region

using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

#endregion

namespace CYVIVO.WMS.BtCmdPrints
{
    /// <summary>
    /// 删除蓝牙指令打印之前，判断是否有关联的ERP子库
    /// </summary>
    [DisplayName("存在ERP子库关联PDA蓝牙指令打印不允许删除")]
    [Description("存在ERP子库关联PDA蓝牙指令打印不允许删除")]
    public class UnDelBtCmdPrintRule : EntityRule<BtCmdPrint>
    {
        public UnDelBtCmdPrintRule()
        {
            this.Scope = EntityStatusScopes.Deleting;
            // Runs only in the deleting scope and needs the data source, because the check queries
            // stored ERP warehouses.
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            BtCmdPrint pt = entity as BtCmdPrint;
            if (AppRuntime.Service.Resolve<BtCmdPrintController>().HasErpWarehouseRelate(pt.Id))
            {
                e.BrokenDescription = "存在ERP子库关联模板【{0}】,不允许删除！".L10nFormat(pt.Code);
            }
        }
    }
}
