/*
 * Carries the input for rejecting the submit state of a lawn plan sign-off note. The note is
 * identified by its id and number, alongside the note's current ProdNoteSubmitState and the state
 * to reject it back to. It holds no logic; all four values are plain managed properties read and
 * written through GetProperty and SetProperty.
 */
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.MES.ProductionNotes.Enum;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    /// <summary>
    /// 计划签单-草坪 驳回提交状态 ViewModel
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("计划签单-草坪 驳回提交状态 ViewModel")]
    public  class RejectLawnFacProdNoteViewModel : ViewModel
    {
        /// <summary>
        /// 计划签单Id
        /// </summary>
        [Label("计划签单Id")]
        public static readonly Property<double> LawnFacProdNoteIdProperty = P<RejectLawnFacProdNoteViewModel>.Register(e => e.LawnFacProdNoteId);
        public double LawnFacProdNoteId
        {
            get { return GetProperty(LawnFacProdNoteIdProperty); }
            set { SetProperty(LawnFacProdNoteIdProperty, value); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoProperty = P<RejectLawnFacProdNoteViewModel>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 当前提交状态
        /// </summary>
        [Label("当前提交状态")]
        public static readonly Property<ProdNoteSubmitState> OldSubmitStateProperty = P<RejectLawnFacProdNoteViewModel>.Register(e => e.OldSubmitState);
        /// <summary>
        /// Current state is non-nullable, so it always holds some ProdNoteSubmitState value even
        /// when unset.
        /// </summary>
        public ProdNoteSubmitState OldSubmitState
        {
            get { return GetProperty(OldSubmitStateProperty); }
            set { SetProperty(OldSubmitStateProperty, value); }
        }
        /// <summary>
        /// 驳回状态
        /// </summary>
        [Label("驳回状态")]
        public static readonly Property<ProdNoteSubmitState?> RejectSubmitStateProperty = P<RejectLawnFacProdNoteViewModel>.Register(e => e.RejectSubmitState);
        /// <summary>
        /// Nullable, so "no reject state chosen yet" can be told apart from every real
        /// ProdNoteSubmitState value.
        /// </summary>
        public ProdNoteSubmitState? RejectSubmitState
        {
            get { return GetProperty(RejectSubmitStateProperty); }
            set { SetProperty(RejectSubmitStateProperty, value); }
        }
    }
}
