/*
 * Compares app sub-menus by Code, ignoring case, so that menus with the same code count as one; a
 * shared Default instance serves callers.
 */
using System.Collections.Generic;
using CYVIVO.Rbac.APPMenus;

namespace CYVIVO.Rbac.Roles
{
	internal class AppSubMenuComparer : IEqualityComparer<AppSubMenu>
	{
		public static AppSubMenuComparer Default = new AppSubMenuComparer();

		public bool Equals(AppSubMenu x, AppSubMenu y)
		{
			if (string.Compare(x.Code, y.Code, true) == 0)
			{
				return true;
			}

			return false;
		}

		public int GetHashCode(AppSubMenu obj)
		{
			return obj.Code.GetHashCode();
		}
	}
}
