/*
 * Carries one serial number with a quantity and a binding flag.
 */
using System;

namespace CYVIVO.Elec.MES.Wip.Models
{
	[Serializable]
	public class SnData
	{
		public bool ToBinding { get; set; }
		public string Sn { get; set; }
		public decimal Qty { get; set; }
	}
}
