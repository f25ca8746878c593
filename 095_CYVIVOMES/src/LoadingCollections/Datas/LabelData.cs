using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.LoadingCollections.Datas
{
	/// <summary>
	/// 标签数据
	/// </summary>
	[Serializable]
	public class LabelData
	{
		/// <summary>
		/// 标签
		/// </summary>
		public string LabelNo { get; set; }

		/// <summary>
		/// 批号
		/// </summary>
		public string LotNo { get; set; }

		/// <summary>
		/// Production lot, kept separate from LotNo so a label can carry both lots.
		/// </summary>
		public string ProductLot { get; set; }

		/// <summary>
		/// 数量
		/// </summary>
		public decimal Qty { get; set; }


		/// <summary>
		/// 线束id
		/// </summary>
		public double ItemId { get; set; }

        /// <summary>
        /// 色母冲筒混合号
        /// </summary>
        public string ColorMasterBatch { get; set; }

    }

}
