/*
 * Configures three views of WOSecurityHandleRule: the query view offers Code and Name, the list
 * view adds the default commands and the Prefix, Suffix and Length columns, and the selection view
 * repeats those five columns without any commands.
 */
namespace CYVIVO.Wpf.MES.Security
{
    public class WOSecurityHandleRuleVewConfig : WPFViewConfig<CYVIVO.MES.Securitys.WOSecurityHandleRule>
    {
        protected override void ConfigQueryView()
        {
            View.Property(p => p.Code);//通过View获取指定的属性.
            View.Property(p => p.Name);
        }

        protected override void ConfigListView()
        {
            View.UseDefaultCommands();
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Prefix);
            View.Property(p => p.Suffix);
            View.Property(p => p.Length);
            
        }

        protected override void ConfigSelectionView()
        {
            //默认选中窗口要显示的字段
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Prefix);
            View.Property(p => p.Suffix);
            View.Property(p => p.Length);
            
        }
    }
}
