/*
 * Chooses which user properties appear in each view. Lists show code, employee name and state,
 * with the code column fixed. Queries filter on code, employee and state. Selection lists show
 * code and employee name.
 */
using CYVIVO.Common.Users;

namespace CYVIVO.Wpf.Common.Users
{
    /// <summary> 用户视图配置类。 </summary>
    class UserViewConfig : WPFViewConfig<User>
    {
        protected override void ConfigListView()
        {
            View.Property(p => p.Code).FixColumn();
            View.Property(p => p.EmployeeName).HasLabel("员工");
            View.Property(p => p.State);
        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Employee);
            View.Property(p => p.State);
        }

        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.EmployeeName);
        }
    }
}
