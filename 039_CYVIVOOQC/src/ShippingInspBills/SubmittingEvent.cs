/*
 * Assigns a running index to a newly added inspection value whose index is still 0, based on the
 * indexes already used by its detail row.
 */
using System;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.OQC.ShippingInspBills
{
	/// <summary>
	/// 新增检验值时生成序号
	/// </summary>
	internal class SubmittingEvent : OnSubmitting<ShippingInspVal>
	{
		/// <summary>
		/// 新增且无序号时取已有最大序号加1
		/// </summary>
		protected override void Invoke(ShippingInspVal entity, EntitySubmittingEventArgs e)
		{
			if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index == 0)
			{
				// Values still at index 0, including this one, are left out when finding the
				// highest index; with existing indexes 1 and 3 the new value gets 4.
				var indexedValues = entity.ShippingInspBillDetail.ValueList.Where(p => p.Index != 0).ToList();
				if (indexedValues.Count > 0)
				{
					var maxIndex = indexedValues.Max(p => p.Index);
					// If every nonzero index is negative, numbering restarts at 1.
					if (maxIndex > 0)
						entity.Index = maxIndex + 1;
					else
						entity.Index = 1;
				}
				else
					entity.Index = 1;
			}
		}
	}
}
