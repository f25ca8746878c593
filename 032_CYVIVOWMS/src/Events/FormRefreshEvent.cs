/*
 * Immutable message pairing a numeric refresh id with a view id; both are fixed by the constructor
 * and have no setters.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Events
{
	/// <summary>
	/// 表单刷新事件
	/// </summary>
	/// <typeparam name="T"></typeparam>
	[Serializable]
	public class FormRefreshEvent<T>
    {
		public double RefreshId { get; }
		public string ViewId { get; }
		public FormRefreshEvent(double refreshId, string viewId)
		{
			RefreshId = refreshId;
			ViewId = viewId;
        }

    }
}
