/*
 * Extends ProductFeedingListDetailViewModel with four display fields for the work order feeding
 * check screen: a reason text and three flags for whether a row was checked, whether it passed and
 * whether it was saved. All four are registered properties whose accessors only forward to
 * GetProperty and SetProperty.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using System;
using CYVIVO.Elec.MES.FeedingLists;

namespace CYVIVO.Elec.MES.FeedingLists.ViewModels
{
    /// <summary>
    /// 工单料站校验界面显示
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单料站校验界面显示")]
    public class CompulsoryVerificationLogViewModel : ProductFeedingListDetailViewModel
    {

        #region 属性
        /// <summary>
        /// 强制校验通过原因
        /// </summary>
        [Label("强制校验通过原因")]
        public static readonly Property<string> ReasonProperty = P<CompulsoryVerificationLogViewModel>.Register(e => e.Reason);
        /// <summary>
        /// 强制校验通过原因
        /// </summary>
        public string Reason
        {
            get
            {
                // Reason is a plain string that can be null or empty, and nothing in this class
                // requires it to be filled when IsPass is set.
                return GetProperty(ReasonProperty);
            }
            set
            {
                this.SetProperty(ReasonProperty, value);
            }
        }

        /// <summary>
        /// 是否校验
        /// </summary>
        [Label("是否校验")]
        public static readonly Property<bool> IsVerifyProperty = P<CompulsoryVerificationLogViewModel>.Register(e => e.IsVerify);
        /// <summary>
        /// 是否校验
        /// </summary>
        public bool IsVerify
        {
            get
            {
                // IsVerify, IsPass and IsSave are independent bools with no link between them
                // here, so a row can read IsPass true while IsVerify is false unless the caller
                // sets both.
                return GetProperty(IsVerifyProperty);
            }
            set
            {
                SetProperty(IsVerifyProperty, value);
            }
        }

        /// <summary>
        /// 是否校验通过
        /// </summary>
        [Label("是否校验通过")]
        public static readonly Property<bool> IsPassProperty = P<CompulsoryVerificationLogViewModel>.Register(e => e.IsPass);
        /// <summary>
        /// 是否校验通过
        /// </summary>
        public bool IsPass
        {
            get
            {
                return GetProperty(IsPassProperty);
            }
            set
            {
                SetProperty(IsPassProperty, value);
            }
        }

        /// <summary>
        /// 是否保存
        /// </summary>
        [Label("是否保存")]
        public static readonly Property<bool> IsSaveProperty = P<CompulsoryVerificationLogViewModel>.Register(e => e.IsSave);
        /// <summary>
        /// 是否保存
        /// </summary>
        public bool IsSave
        {
            get
            {
                // IsSave is only stored as a flag, and this class itself never saves anything.
                return GetProperty(IsSaveProperty);
            }
            set
            {
                SetProperty(IsSaveProperty, value);
            }
        }


        #endregion

        #region 构造器
        /// <summary>
        /// 构造器
        /// </summary>
        public CompulsoryVerificationLogViewModel()
        {
        }

        #endregion
    }
}
