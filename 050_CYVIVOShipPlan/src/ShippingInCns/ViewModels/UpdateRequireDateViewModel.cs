/*
 * Carries the input of the pop-up that changes a required date. It holds the chosen ids as one
 * text value and the new date, on a ViewModel base rather than a data entity.
 */
using System;
using CYVIVO.Items;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.ShippingInCns.ViewModels
{
    /// <summary>
    /// 修改需求时间弹出
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("修改需求时间弹出")]
    public class UpdateRequireDateViewModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// 选择Ids
        /// </summary>
        [Label("选择Ids")]
        public static readonly Property<string> IdsProperty = P<UpdateRequireDateViewModel>.Register(e => e.Ids);
        /// <summary>
        /// All selected ids travel together in this single string property rather than as a list.
        /// </summary>
        public string Ids
        {
            get { return GetProperty(IdsProperty); }
            set { SetProperty(IdsProperty, value); }
        }

        /// <summary>
        /// 需求时间
        /// </summary>
        [Label("需求时间")]
        public static readonly Property<DateTime> TimeProperty = P<UpdateRequireDateViewModel>.Register(e => e.Time);
        /// <summary>
        /// Declared as a non-nullable DateTime, unlike the nullable ShippingTime fields, so it
        /// always holds some date value.
        /// </summary>
        public DateTime Time
        {
            get { return GetProperty(TimeProperty); }
            set { SetProperty(TimeProperty, value); }
        }
        #endregion
    }
}
