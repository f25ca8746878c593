/*
 * Defines a view model for choosing a backing-glue roll, carrying a roll number, a product model
 * and an exception quantity. DisplayMember names VolumeNo as the value shown for a row. It is
 * marked as a criteria-queried root entity, and this class declares only these three registered
 * properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.MES;
using CYVIVO.Resources;
using CYVIVO.MetaModel;
namespace CYVIVO.QMS.LawnDebugNotices
{
    [EntityMeta]
    [CriteriaQuery]
    [RootEntity]
    [DisplayMember(nameof(VolumeNo))]
    [Serializable]
    [Label("背胶选择")]
    public class VolumeViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// The roll number, also used as the display member.
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoProperty = P<VolumeViewModel>.Register(e => e.VolumeNo);
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        [Label("产品型号")]
        public static readonly Property<string> LawnModelProperty = P<VolumeViewModel>.Register(e => e.LawnModel);
        public string LawnModel
        {
            get { return GetProperty(LawnModelProperty); }
            set { SetProperty(LawnModelProperty, value); }
        }

        /// <summary>
        /// A non-nullable decimal, unlike the two string properties, so it cannot hold null.
        /// </summary>
        [Label("异常数量")]
        public static readonly Property<decimal> ExceptionQtyProperty = P<VolumeViewModel>.Register(e => e.ExceptionQty);
        public decimal ExceptionQty
        {
            get { return GetProperty(ExceptionQtyProperty); }
            set { SetProperty(ExceptionQtyProperty, value); }
        }
    }
}
