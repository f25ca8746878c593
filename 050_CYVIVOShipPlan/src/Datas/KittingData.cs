/*
 * Serializable kitting view data pairs delivery plans with plan-assignment view models, and
 * KittingData carries a list of stock ids plus two on-load flags.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.ShipPlan.Datas
{
	[Serializable]
	public  class StockkittingViewData
	{
		public EntityList<DeliveryPlan> stockPlans { get; set; } = new EntityList<DeliveryPlan>();

		public EntityList<ViewModels.StockPlanAssignViewModel> stockPlanAssigns { get; set; } = new EntityList<ViewModels.StockPlanAssignViewModel>();
	}
	public class KittingData
	{
		public List<double> stockIds { get; set; }



		public bool BuyOnLoad { get; set; }
     
		public bool MakeOnLoad { get; set; }
 
	}

}
