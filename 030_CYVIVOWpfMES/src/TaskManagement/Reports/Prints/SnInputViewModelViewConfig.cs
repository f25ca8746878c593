/*
 * Configures the serial number grid, showing material code, name, specification and usage as
 * read-only grid columns and Sn as the single editable one.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    /// <summary>
    /// 序列号录入视图配置
    /// 物料编码 / 物料名称 / 规格型号 / 用量 设为只读，序列号列可编辑
    /// </summary>
    public class SnInputViewModelViewConfig : WPFViewConfig<SnInputViewModel>
    {
        protected override void ConfigView()
        {
            View.DomainName("序列号录入");

            // Columns appear in the order of the calls inside this block.
            using (View.OrderProperties())
            {
                View.Property(p => p.ItemCode).HasLabel("物料编码").Show(ShowInWhere.Grid).Readonly();
                View.Property(p => p.ItemName).HasLabel("物料名称").Show(ShowInWhere.Grid).Readonly();
                View.Property(p => p.SpecificationModel).HasLabel("规格型号").Show(ShowInWhere.Grid).Readonly();
                // Usage is shown only for reference and cannot be edited here.
                View.Property(p => p.UnitUsage).HasLabel("用量").Show(ShowInWhere.Grid).Readonly();
                // Without Readonly this column accepts scans, matching the dialog's editor rule
                // that allows only the Sn field to edit.
                View.Property(p => p.Sn).HasLabel("序列号").Show(ShowInWhere.Grid);
            }
        }
    }
}
