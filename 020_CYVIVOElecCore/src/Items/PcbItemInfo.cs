/*
 * Carries one PcbItemProperty together with a list of detail ids and an error message, with no
 * behaviour of its own.
 */
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Localization;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.Elec.Core.Items
{
	[Serializable]
	public class PcbItemInfo
	{
		public PcbItemProperty PcbItemProperty { get; set; }
		/// <summary>
		/// Starts as an empty list rather than null.
		/// </summary>
		public List<double> DetailIds { get; set; } = new List<double>();
		public string ErrMsg { get; set; }
	}
}
