/*
 * Declares abstract bases for package-allocation screens: a criteria type carrying a bill number
 * and a cancel-query flag as managed properties, and an empty view-model base.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.ViewModels
{
    /// <summary>
    /// 分配包装查询条件的基类：按单据号查询可分配（或取消时已分配给该单）的包装
    /// </summary>
    [Serializable]
    public abstract class BasePackCritreia : Criteria
    {
        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<BasePackCritreia>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 是否取消查询（取消时查该单据已分配的包装）
        /// </summary>
        [Label("取消查询")]
        public static readonly Property<bool?> IsCancelQueryProperty = P<BasePackCritreia>.Register(e => e.IsCancelQuery);
        /// <summary>
        /// IsCancelQuery is nullable, so the flag has three states (unset, true, false), and
        /// readers must decide how null is treated.
        /// </summary>
        public bool? IsCancelQuery
        {
            get { return GetProperty(IsCancelQueryProperty); }
            set { SetProperty(IsCancelQueryProperty, value); }
        }
    }

    /// <summary>
    /// 分配包装视图的基类
    /// </summary>
    [Serializable]
    public abstract class BasePackViewModel : ViewModel
    {
    }
}
