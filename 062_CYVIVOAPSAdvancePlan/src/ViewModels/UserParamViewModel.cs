/*
 * Holds four on/off user parameters: whether capacity counts outsourcing, whether it counts
 * overtime, the arranged or unarranged choice and the real or non-real order choice. Each is a
 * bool managed property whose registration carries its label. Its accessor reads and writes only
 * through that registration.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.ViewModels
{
    /// <summary>
    /// 用户参数视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("用户参数")]
    public class UserParamViewModel : ViewModel
    {
        /// <summary>
        /// 产能含外协
        /// </summary>
        [Label("产能含外协")]
        public static readonly Property<bool> CapaIncludeOutProperty = P<UserParamViewModel>.Register(e => e.CapaIncludeOut);
        /// <summary>
        /// This flag and CapaIncludeOT only hold the user's choice. Nothing in this class applies
        /// them to a capacity figure.
        /// </summary>
        public bool CapaIncludeOut
        {
            get { return GetProperty(CapaIncludeOutProperty); }
            set { SetProperty(CapaIncludeOutProperty, value); }
        }


        /// <summary>
        /// 产能含加班
        /// </summary>
        [Label("产能含加班")]
        public static readonly Property<bool> CapaIncludeOTProperty = P<UserParamViewModel>.Register(e => e.CapaIncludeOT);
        public bool CapaIncludeOT
        {
            get { return GetProperty(CapaIncludeOTProperty); }
            set { SetProperty(CapaIncludeOTProperty, value); }
        }


        /// <summary>
        /// 已排单/未排单
        /// </summary>
        [Label("已排单/未排单")]
        public static readonly Property<bool> DoArrangeProperty = P<UserParamViewModel>.Register(e => e.DoArrange);
        /// <summary>
        /// A single bool carries the two-way arranged or unarranged choice named in its label.
        /// </summary>
        public bool DoArrange
        {
            get { return GetProperty(DoArrangeProperty); }
            set { SetProperty(DoArrangeProperty, value); }
        }


        /// <summary>
        /// 实单/非实单
        /// </summary>
        [Label("实单/非实单")]
        public static readonly Property<bool> IsRealOrderProperty = P<UserParamViewModel>.Register(e => e.IsRealOrder);
        /// <summary>
        /// Uses the same two-way pattern as DoArrange, for real versus non-real orders.
        /// </summary>
        public bool IsRealOrder
        {
            get { return GetProperty(IsRealOrderProperty); }
            set { SetProperty(IsRealOrderProperty, value); }
        }

    }
}
