/*
 * User control that shows the current inventory organization's name, read from the identity
 * context under the key "CurInvOrg". It refreshes the label when it is built, each time the
 * workbench window becomes visible, and whenever the client app raises ChangedInvOrg.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using CYVIVO.Runtime;
using CYVIVO.Security;
using CYVIVO.Threading;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.Rbac.InvOrgs.Controls
{
    /// <summary>
    /// InvOrgBarItem.xaml 的交互逻辑
    /// </summary>    
    public partial class InvOrgBarItem : UserControl
    {
        public InvOrgBarItem()
        {
            this.InitializeComponent();

            // When WpfCommonHelp supplies a glyph template, it replaces the bar item's default
            // glyph.
            if (WpfCommonHelp.GetChangedInvOrg() != null)
            {
                this.InvOrg.GlyphTemplate = WpfCommonHelp.GetChangedInvOrg();
            }

            this.ShowInvOrg();

            (ClientRuntime.Workbench as Workbench.Workbench).IsVisibleChanged += (o, e) =>
            {
                // The label is re-read only on the transition to visible. Hiding the workbench
                // leaves the label unchanged.
                if (((Window)o).IsVisible)
                {
                    this.ShowInvOrg();
                }
            };
            (AppRuntime.App as IClientApp).ChangedInvOrg += new EventHandler(this.InvOrgBarItem_ChangedInvOrg);
        }

        private void ShowInvOrg()
        {
            var context = AppRuntime.Identity;
            // With no identity, or no organization stored in the context, the method returns early
            // and the label keeps its previous content.
            if (context == null) return;

            var invOrg = context.Context.GetValue("CurInvOrg", default(InvOrg));

            if (invOrg == null) return;
            this.InvOrg.Content = invOrg.Name;
        }

        /// <summary>
        /// 切换库存组织：选择了新的组织时发出 ChangedInvOrg（标签随之更新）
        /// </summary>
        private void ChangeOrg_Click(object sender, ItemClickEventArgs e)
        {
            if (InvOrgManager.ChangeInvOrg() != null) ClientApp.Current.OnChangedInvOrg();
        }

        private void InvOrgBarItem_ChangedInvOrg(object sender, EventArgs e)
        {
            this.ShowInvOrg();
        }

    }
}
