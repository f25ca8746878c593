/*
 * Single-field dialog model that collects a closing reason, capped at 2000 characters by
 * MaxLength, with a companion config class that makes the field required.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 关闭原因
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("关闭原因")]
    public class CancelReasonViewModel : ViewModel
    {
        /// <summary>
        /// 取消原因
        /// </summary>
        [MaxLength(2000)]
        [Label("关闭原因")]
        public static readonly Property<string> CancelReasonProperty = P<CancelReasonViewModel>.Register<string>(e => e.CancelReason);
        public string CancelReason
        {
            get
            {
                return GetProperty(CancelReasonProperty);
            }
            set
            {
                SetProperty(CancelReasonProperty, value);
            }
        }
    }

    /// <summary>
    /// 取消原因输入框实体配置
    /// </summary>
    class CancelReasonViewModelConfig : EntityConfig<CancelReasonViewModel>
    {
        /// <summary>
        /// 添加验证
        /// </summary>
        /// <param name="rules"></param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Registers RequiredRule on CancelReasonProperty, so an empty reason fails validation
            // in addition to the length cap declared on the field.
            rules.Add(CancelReasonViewModel.CancelReasonProperty, new RequiredRule());
        }
    }

}
