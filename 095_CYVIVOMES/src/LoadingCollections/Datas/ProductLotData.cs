using System;

namespace CYVIVO.MES.LoadingCollections.Datas
{
	/// <summary>
	/// 生产型批号数据
	/// </summary>
	[Serializable]
	public class ProductLotData
	{
		/// <summary>
		/// 生产通知单Id
		/// </summary>
		public double ProductionNoteId { get; set; }

		/// <summary>
		/// 物料Id
		/// </summary>
		public double ProductId { get; set; }

		/// <summary>
		/// 工单Id
		/// </summary>
		public double WorkOrderId { get; set; }
        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMother { get; set; }

		/// <summary>
		/// 批号
		/// </summary>
		public string Lot { get; set; }
	}

}
