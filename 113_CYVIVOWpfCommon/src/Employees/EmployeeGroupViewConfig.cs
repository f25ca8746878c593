/*
 * Configures the EmployeeGroup list and query views, each showing Code then Name.
 */
using CYVIVO.Common.Employees;

namespace CYVIVO.Wpf.Common.Employees
{
    internal class EmployeeGroupViewConfig : WPFViewConfig<EmployeeGroup>
    {
        protected override void ConfigListView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
        }

        /// <summary>
        /// The query view offers the same two properties as the list view.
        /// </summary>
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
        }
    }
}
