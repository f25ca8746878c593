/*
 * Lays out the InputInfoViewModel detail form in three columns. It has nine groups: RelationCode3,
 * MainNo, Handler1, Handler2, RelationCode1, RelationCode2, InnerCode, SecurityCode and
 * AdditionalAccessories. Each group is a code field, a quantity spin editor labelled "数量" and a
 * read-only upload flag labelled "上传防伪". Three properties per group matches the column count.
 */
using CYVIVO.Wpf.Controls;
using CYVIVO.MES;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.Editors;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Domain;
using static CYVIVO.AppRuntime;

namespace CYVIVO.Wpf.MES.Security
{
    public class InputInfoViewModelViewConfig : WPFViewConfig<InputInfoViewModel>
    {
        protected override void ConfigDetailsView()
        {
            // The column count is set before any property is registered. Properties are then added
            // in pairs of code and quantity, followed by the upload flag, so each group's fields
            // sit together.
            base.View
                .HasDetailColumnsCount(3);
            base.View.Property(vm => vm.RelationCode3);
            // The spin editor's minimum of 1 stops the operator from entering a quantity of zero
            // or a negative number.
            base.View.Property(vm => vm.RelationCode3Num).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.RelationCode3Upload).HasLabel("上传防伪").Readonly();
            // The MainNo group differs from the others: its code and quantity are both read-only.
            // Every other group lets the operator edit the code and the quantity.
            base.View.Property(vm => vm.MainNo).Readonly();
            base.View.Property(vm => vm.MainNoNum).UseSpinEditor(p => p.MinValue = 1).Readonly().HasLabel("数量");
            base.View.Property(vm => vm.MainNoUpload).HasLabel("上传防伪").Readonly(); ;
            base.View.Property(vm => vm.Handler1);
            base.View.Property(vm => vm.Handler1Num).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.Handler1Upload).HasLabel("上传防伪").Readonly(); ;
            base.View.Property(vm => vm.Handler2);
            base.View.Property(vm => vm.Handler2Num).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.Handler2Upload).HasLabel("上传防伪").Readonly();
            base.View.Property(vm => vm.RelationCode1);
            base.View.Property(vm => vm.RelationCode1Num).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.RelationCode1Upload).HasLabel("上传防伪").Readonly(); ;
            base.View.Property(vm => vm.RelationCode2);
            base.View.Property(vm => vm.RelationCode2Num).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.RelationCode2Upload).HasLabel("上传防伪").Readonly(); ;
            base.View.Property(vm => vm.InnerCode);
            base.View.Property(vm => vm.InnerCodeNum).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.InnerCodeUpload).HasLabel("上传防伪").Readonly();
            base.View.Property(vm => vm.SecurityCode);
            base.View.Property(vm => vm.SecurityCodeNum).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.SecurityCodeUpload).HasLabel("上传防伪").Readonly();
            base.View.Property(vm => vm.AdditionalAccessories);
            base.View.Property(vm => vm.AdditionalAccessoriesNum).UseSpinEditor(p => p.MinValue = 1).HasLabel("数量");
            base.View.Property(vm => vm.AdditionalAccessoriesUpload).HasLabel("上传防伪").Readonly();
        }
    }
}
