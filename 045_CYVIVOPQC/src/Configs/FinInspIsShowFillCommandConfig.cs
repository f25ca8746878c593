/*
 * Holds the on/off setting for showing the fill button on finished-product inspection bills, with
 * a module config that supplies the default. The value stores one flag through a registered
 * managed property. The config returns one shared default value with the flag on.
 */
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 是否显示填充按钮配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("是否显示填充按钮")]
    public class FinInspIsShowFillCommandConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否显示填充按钮配置值
        /// </summary>
        public FinInspIsShowFillCommandConfigValue()
        {
            // A new value shows the button unless the flag is cleared afterwards.
            IsShow = true;
        }

        /// <summary>
        /// 是否显示填充按钮
        /// </summary>
        [Label("是否显示填充按钮")]
        public static readonly Property<bool> IsShowProperty =
            P<FinInspIsShowFillCommandConfigValue>.Register(e => e.IsShow);

        /// <summary>
        /// 是否显示填充按钮
        /// </summary>
        public bool IsShow
        {
            get { return GetProperty(IsShowProperty); }
            set { SetProperty(IsShowProperty, value); }
        }

        /// <summary>
        /// 在单据新增/编辑页面显示的内容
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // The page summary labels this flag with the generic enabled/disabled wording rather
            // than naming the fill button.
            if (IsShow)
                return "是否启用:是";
            else
                return "是否启用:否";
        }
    }

    /// <summary>
    /// 配置是否显示填充按钮
    /// </summary>
    [DisplayName("配置是否显示填充按钮")]
    [Description("启用时显示填充按钮")]
    public class FinInspIsShowFillCommandConfig : ModuleConfig<FinInspIsShowFillCommandConfigValue>
    {
        /// <summary>
        /// The initializer repeats the constructor's default, so the default value is on either
        /// way.
        /// </summary>
        private readonly FinInspIsShowFillCommandConfigValue defaultValue = new FinInspIsShowFillCommandConfigValue { IsShow = true };

        public override FinInspIsShowFillCommandConfigValue DefaultValue => defaultValue;
    }
}
