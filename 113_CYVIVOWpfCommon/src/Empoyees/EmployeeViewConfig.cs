/*
 * Configures the Employee views: the list view shows seven properties, including the user, group
 * and status, while the selection and query views show narrower sets.
 */
using CYVIVO.Common.Employees;

namespace CYVIVO.Wpf.Common.Empoyees
{
    internal class EmployeeViewConfig : WPFViewConfig<Employee>
    {
        protected override void ConfigListView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.User);
            this.View.Property(p => p.Email);
            this.View.Property(p => p.Phone);
            this.View.Property(p => p.EmployeeGroup);
            this.View.Property(p => p.EmployeeStatus);
        }

        /// <summary>
        /// The selection view adds the group to code and name, so entries with the same name can
        /// still be told apart.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.EmployeeGroup);
        }

        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
        }
    }
}
