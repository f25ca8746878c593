/*
 * Query entity for grass-silk scheduling searches; it takes all criteria from SchedulingCriteria
 * and adds only a parameterless constructor.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.Services;

namespace CYVIVO.MES.ProductionSchedulings.GrassSilks
{
    [Serializable, QueryEntity]
    [CYVIVO.ObjectModel.Label("排产查询")]
    public class GrasssilkSchedulingCriteria : SchedulingCriteria
	{
		public GrasssilkSchedulingCriteria() { }
	}
}
