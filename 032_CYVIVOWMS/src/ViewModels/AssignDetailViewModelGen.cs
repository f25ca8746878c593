/*
 * Declares the three settable properties of AssignDetailViewModel: two flags that allow partial
 * assignment when stock is short and over-assignment for packaging, plus a prompt text. Each one
 * has a static registered descriptor and reads and writes through GetProperty and SetProperty.
 */
using System.Linq.Expressions;
using CYVIVO.WMS.ViewModels;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Resources;
namespace CYVIVO.WMS.ViewModels
{
    public partial class AssignDetailViewModel
    {
        #region AllowLessAssign

        [Label("允许库存不足时部分分配")]
        public static readonly Property<bool> AllowLessAssignProperty = P<AssignDetailViewModel>.Register(e => e.AllowLessAssign);
        /// <summary>
        /// 允许库存不足时部分分配
        /// </summary>
        public bool AllowLessAssign
        {
            get { return this.GetProperty(AllowLessAssignProperty); }
            set { this.SetProperty(AllowLessAssignProperty, value); }
        }

        #endregion

        #region AllowMoreAssign

        [Label("允许考虑包装时超额分配")]
        public static readonly Property<bool> AllowMoreAssignProperty = P<AssignDetailViewModel>.Register(e => e.AllowMoreAssign);
        /// <summary>
        /// 允许考虑包装时超额分配
        /// </summary>
        public bool AllowMoreAssign
        {
            get { return this.GetProperty(AllowMoreAssignProperty); }
            set { this.SetProperty(AllowMoreAssignProperty, value); }
        }

        #endregion

        #region Tips

        /// <summary>
        /// Nothing here sets a default; the constructor in the other partial declaration fills
        /// Tips.
        /// </summary>
        [Label("提示")]
        public static readonly Property<string> TipsProperty = P<AssignDetailViewModel>.Register(e => e.Tips);
        /// <summary>
        /// 提示
        /// </summary>
        public string Tips
        {
            get { return this.GetProperty(TipsProperty); }
            set { this.SetProperty(TipsProperty, value); }
        }

        #endregion
    }
}
