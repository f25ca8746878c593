/*
 * Builds the V2 final-inspection screen on top of the collection report template. OnUIGenerated
 * creates a SecurityV2ViewModel as the main view's data and builds four tabbed lists from its
 * collections. It adds the operation panel and the tab control to the dock layout, and only then
 * calls the base implementation. The collection-record tab goes through
 * CreateSecurityDetailListControl and stays read-only by default, while the other three tabs are
 * editable base detail lists.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Core;

using CYVIVO.Domain;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.Securitys;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.Security.V2;

/// <summary>
/// 终检系统V2界面模板。
/// 在基类缺陷代码面板和列表配置的基础上，
/// 增加采集记录、设备参数、不良记录、上料信息明细区。
/// </summary>
public class SecurityV2UITemplate : TaskManagement.Reports.CollectionUITemplate
{
    public SecurityV2UITemplate() :
        base(typeof(SecurityV2ViewModel))
    {
    }

    protected override void OnUIGenerated(ControlResult ui)
    {
        var data = new SecurityV2ViewModel();
        var tabControl = new DXTabControl { Margin = new Thickness(5, 5, 5, 0) };

        ui.MainView.Data = data;

        // canEdit stays false here, so collection records can't be edited in place.
        var woSecurityList = CreateSecurityDetailListControl(ui.MainView, data.WoSecurityList, "ListView");

        tabControl.Items.Add(CreateTabItem("采集记录", woSecurityList));
        tabControl.Items.Add(CreateTabItem("设备参数", CreateDetailListControl(ui.MainView, data.EquipParamList, "ListView", true)));
        tabControl.Items.Add(CreateTabItem("不良记录", CreateDetailListControl(ui.MainView, data.FailProcessRecordList, "ListView", true)));
        tabControl.Items.Add(CreateTabItem("上料信息", CreateDetailListControl(ui.MainView, data.LoadItemList, "ListView", true)));

        var layout = ui.Control as TaskManagement.Reports.DockLayout;
        // Children are added in order, with the operation panel before the tabs.
        layout.Children.Add(CreateOperationControl(data.Workstation));
        layout.Children.Add(tabControl);

        base.OnUIGenerated(ui);
    }

    /// <summary>
    /// 专用于 tab 明细区的列表控件。
    /// </summary>
    protected virtual FrameworkElement CreateSecurityDetailListControl(LogicalView mainView, EntityList data, string viewGroup = null, bool canEdit = false)
    {
        // An empty or null viewGroup falls back to the template's ViewGroup.
        var template = new ListUITemplate(data.EntityType, string.IsNullOrEmpty(viewGroup) ? ViewGroup : viewGroup, mainView.ModuleKey);
        template.BlocksDefined += Template_BlocksDefined;

        var ui = template.CreateUI();
        ui.MainView.Data = data;
        if (canEdit)
        {
            ui.MainView.IsReadOnly = ReadOnlyStatus.None;
        }
        // The relation and the child registration attach this list to the main view's tree of
        // views.
        ui.MainView.Relations.Add(new RelationView("mainView", mainView));
        mainView.ChildrenViews.Add(ui.MainView);

        ui.Control.Margin = new Thickness(-10);
        return ui.Control;
    }

    protected override void Template_BlocksDefined(object sender, CodeBlocksDefinedEventArgs e)
    {
        // Removes only the first surrounder block, if there is one, from each list built with this
        // handler.
        if (e.Blocks.Surrounders.Count > 0)
        {
            e.Blocks.Surrounders.RemoveAt(0);
        }
    }
}
