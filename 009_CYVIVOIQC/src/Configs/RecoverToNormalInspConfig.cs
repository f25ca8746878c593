/*
 * Module config that turns on or off the automatic clearing of the recurring-inspection option on
 * the item characteristics screen after a recurring-inspection item fails, per its Description. It
 * holds a single bool, and that bool defaults to off.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Resources.Employees;
using System.ComponentModel;

namespace CYVIVO.IQC.Configs
{
    /// <summary>
    /// 周期检不合格自动恢复常规检
    /// </summary>
    [DisplayName("周期检不合格自动恢复常规检")]
    [Description("周期检物料出现不合格时，自动取消物料特性表界面的周期检选项")]
    public class RecoverToNormalInspConfig : ModuleConfig<RecoverToNormalInspConfigValue>
    {
        /// <summary>
        /// One default instance is built per config object, with RecoverNormalInsp set explicitly
        /// to false.
        /// </summary>
        private readonly RecoverToNormalInspConfigValue defaultValue = new RecoverToNormalInspConfigValue { RecoverNormalInsp = false };

        public override RecoverToNormalInspConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("周期检不合格自动恢复常规检")]
    public class RecoverToNormalInspConfigValue : ConfigValue
    {
        #region 恢复常规检属性

        [Label("恢复常规检")]
        public static readonly Property<bool> RecoverNormalInspProperty = P<RecoverToNormalInspConfigValue>.Register(e => e.RecoverNormalInsp);

        public bool RecoverNormalInsp
        {
            get { return GetProperty(RecoverNormalInspProperty); }
            set { SetProperty(RecoverNormalInspProperty, value); }
        }

        #endregion 恢复常规检属性

        public override string Display()
        {
            // Shown as the bool's ToString, so the text is "True" or "False".
            return RecoverNormalInsp.ToString();
        }
    }
}
