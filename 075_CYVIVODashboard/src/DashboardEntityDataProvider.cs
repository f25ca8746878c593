/*
 * Points the relational data provider behind dashboard repositories at the "master" connection
 * setting, the same name the controller's upload transaction opens.
 */
using System.Data.Common;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Log;

namespace CYVIVO.Dashboard
{
	public class DashboardEntityDataProvider : RdbDataProvider
	{
		public const string ConnectionStringName = "master";

		protected override string ConnectionStringSettingName
		{
			get { return ConnectionStringName; }
		}
	}
}
