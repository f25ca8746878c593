/*
 * Holds display state for choosing a mould and its cavities. There is one SpecifiedMouldViewModel
 * per mould, with summary text fields and a list of SpecifiedMouldBarViewModel rows, one per
 * cavity, which the user ticks through IsSelected. Both classes keep their values through the base
 * class's generic GetProperty/SetProperty pair. The cavity list is a get-only BindingList created
 * once, so bound views stay attached while callers add or remove rows.
 */
using System; 
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 指定模具显示界面
    /// </summary>
    [Serializable]
    public class SpecifiedMouldViewModel : ObservableObject
    {

        /// <summary>
        /// 模具题号
        /// </summary>
        public string ItemCode
        {
            // Getter and setter use the same type argument; changing one without the other would
            // make reads and writes disagree on type.
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 模具名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 模具型腔
        /// </summary>
        public string SubResourceBarCodes
        {
            // Holds the cavity codes as display text, kept alongside SubResourceBarList; nothing
            // in this class derives one from the other, so callers must set both.
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 任务时间范围显示
        /// </summary>
        public string PlanTaskTime
        {
            // Holds the task time range already formatted as text, not as dates.
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 标准SAM值
        /// </summary>
        public double Sam
        {
            // Stored as double here, so values taken from decimal SAM fields elsewhere must be
            // converted by the caller.
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 型腔列表
        /// </summary>
        public BindingList<SpecifiedMouldBarViewModel> SubResourceBarList { get; } = new BindingList<SpecifiedMouldBarViewModel>();
    }

    /// <summary>
    /// 指定模具下的型腔显示界面
    /// </summary>
    [Serializable]
    public class SpecifiedMouldBarViewModel: ObservableObject
    {
        /// <summary>
        /// 选择
        /// </summary>
        public bool IsSelected
        {
            // Set per row, so more than one cavity can be selected at once unless a caller
            // prevents it.
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }
        /// <summary>
        /// 型腔Id
        /// </summary>
        public double SubResourceBarId
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 型腔题号
        /// </summary>
        public string SubResourceBarCode
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 对应模具编码
        /// </summary>
        public string MouldCode
        {
            // Copies the mould's identity onto each cavity row; nothing here keeps it in step with
            // the parent's ItemCode and ItemName.
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// 对应模具名称
        /// </summary>
        public string MouldName
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }
        /// <summary>
        /// 型腔模具对应的状态
        /// </summary>
        public State State
        {
            get { return GetProperty<State>(); }
            set { SetProperty<State>(value); }
        }
        /// <summary>
        /// 是否占用
        /// </summary>
        public bool IsOccupy
        {
            // Kept independently of IsSelected; nothing in this class stops an occupied cavity
            // from being selected.
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }
    }
}
