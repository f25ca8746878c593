/*
 * Enumerates item-label business types. The first eight members take implicit values 0 to 7, and
 * most later members are fixed from 8 to 25. Some carry Label text for display.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Processs;


namespace CYVIVO.Items
{
	[Serializable]
	public enum ItemLabelBusinessType
	{
		/// <summary>
		/// 生产入库
		/// </summary>
		[Label("生产入库")]
		ProductIn,
		/// <summary>
		/// 副产品入库
		/// </summary>
		[Label("副产品入库")]
		ByProductIn,
		/// <summary>
		/// 生产退料
		/// </summary>
		[Label("生产退料")]
		MaterialReturn,
		/// <summary>
		/// 线边仓退料
		/// </summary>
		[Label("线边仓退料")]
		LineWhReturn,
		/// <summary>
		/// 工序流转
		/// </summary>
		[Label("工序流转")]
		ProcessRun,
		/// <summary>
		/// 成本中心入库
		/// </summary>
		[Label("成本中心入库")]
		CostCenterIn,
		/// <summary>
		/// 工单投料
		/// </summary>
		[Label("工单投料")]
		WorkFeedSO,
		/// <summary>
		/// 新增 is 7 implicitly and Feed is fixed at 8, so adding a member above 新增 would push it to
		/// 8 and collide with Feed.
		/// </summary>
		[Label("新增")]
		新增,
        // 调用方使用的值
        Feed = 8,
        Feedback = 9,
        GrassSilkReturn = 10,
        InputGrassSwitching = 11,
        InputTask = 12,
        InventoryProduce = 13,
        /// <summary>
        /// An alias with value 2, so it equals MaterialReturn, and converting 2 to text may give
        /// either name.
        /// </summary>
        MaterialReturns = MaterialReturn,
        /// <summary>
        /// No member has the value 14.
        /// </summary>
        Materials = 15,
        Normal = 16,
        ProdReport = 17,
        Production = 18,
        Repeat = 19,
        [Label("成品")]
        成品 = 20,
        [Label("草丝产出汇总")]
        草丝产出汇总 = 21,
        [Label("草地")]
        草地 = 22,
        [Label("辅料申请")]
        辅料申请 = 23,
        [Label("投料申请")]
        投料申请 = 24,
        /// <summary>
        /// The Label gives Chinese display text while the identifier stays English.
        /// </summary>
        [Label("配料出库")]
        CompoundOut = 25,
    }
}
