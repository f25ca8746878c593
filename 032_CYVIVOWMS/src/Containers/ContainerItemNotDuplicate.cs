/*
 * A validation rule that rejects a ContainerItem whose container and item pair matches another
 * record. It builds an error message that names the item code.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

/// <summary>
/// ContainerItem加入非重验证
/// </summary>
namespace CYVIVO.WMS.Containers
{
    #region 非重验证规则
    [DisplayName("专用物料非重验证")]
    [Description("专用物料非重验证")]
    public class ContainerItemNotDuplicate : NotDuplicateRule<ContainerItem>
    {
        public ContainerItemNotDuplicate()
        {
            //重复的判定条件
            Properties.Add(ContainerItem.ContainerIdProperty);  //拣货箱
            Properties.Add(ContainerItem.ItemIdProperty); //物料

            //消息提示
            MessageBuilder = e =>
            {
                ContainerItem item = e as ContainerItem;
                // Casts the reference to Core.Items.Item to read its Code, so the message shows
                // the duplicated item's code.
                return (((Core.Items.Item)item.Item).Code).L10nFormat("专用物料已经存在相同【{0}】物料编码");
            };
        }
    }
    #endregion
}
