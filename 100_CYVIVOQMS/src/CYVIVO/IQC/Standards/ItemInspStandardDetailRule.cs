/*
 * When an item inspection standard detail is added, fetches the stored item standard matching its
 * parent's inspection type, item, customer and version. It rejects the detail if that standard
 * already has a detail with the same inspection mode and name.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.QMS.Standards;
using CYVIVO.Services;
using CYVIVO.Utils;
using System.ComponentModel;
using System.Linq;
using CYVIVO.MetaModel;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 物料检验项目明细规则
    /// </summary>
    [DisplayName("物料检验项目明细规则验证")]
    [Description("同一检验类型同一物料同一版本的检验项目不能相同")]
    public class ItemInspStandardDetailRule : EntityRule<ItemInspectionStandardDetail>
    {
        public ItemInspStandardDetailRule()
        {
            Scope = EntityStatusScopes.Adding;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            //当前项目被添加到哪个物料检验中
            ItemInspectionStandardDetail detail = entity as ItemInspectionStandardDetail;
            ItemInspectionStandard ins = detail.ItemInspection;
            if (ins == null)
                return;

            // InspectionType is read with .Value, so the parent must have it set. The two null
            // arguments are left open, and only the first returned standard is examined.
            ItemInspectionStandard item = AppRuntime.Service.Resolve<StandardsController>().GetItemStandardsByCustomer(ins.InspectionType.Value, ins.ItemId, ins.CustomerId, null, ins.Version, null).FirstOrDefault();
            if (item == null)
                return;

            // Both fields must match: an existing mode 3 detail named X blocks a new mode 3 X,
            // while a new mode 4 X passes.
            if (item.ItemDetailList.Any(p => p.InspectionModeId == detail.InspectionModeId && p.Name == detail.Name))
            {
                e.BrokenDescription = "检验类型 {0} 物料 {1} 版本号 {2} 的检验标准在同一检验方式下已经存在检验项目 {3}".L10nFormat(
                EnumViewModel.EnumToLabel(item.InspectionType), item.Item.Name, item.Version, detail.Name);
            }
        }
    }
}
