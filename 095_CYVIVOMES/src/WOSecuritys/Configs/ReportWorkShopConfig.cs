/*
 * Declares a module setting that holds the workshop used for work reporting as a plain string,
 * with a default of null. Display returns that string unchanged, so with the default it returns
 * null rather than a placeholder like the process setting's NIL.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WOSecuritys.Configs
{
    [DisplayName("报工车间配置")]
    [Description("报工车间配置")]
    public class ReportWorkShopConfig : ModuleConfig<ReportWorkShopConfigValue>
    {
        /// <summary>
        /// Like the process setting, one instance is built here and returned on every DefaultValue
        /// read.
        /// </summary>
        private readonly ReportWorkShopConfigValue defaultValue = new ReportWorkShopConfigValue() { WorkShop = null };

        public override ReportWorkShopConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("报工车间配置")]
    public class ReportWorkShopConfigValue : ConfigValue
    {
        #region Properties

        /// <summary>
		/// 报工车间
		/// </summary>
		[Label("报工车间")]
        public static readonly Property<String> WorkShopProperty = P<ReportWorkShopConfigValue>.Register(e => e.WorkShop);
        public String WorkShop
        {
            get { return GetProperty(WorkShopProperty); }
            set { SetProperty(WorkShopProperty, value); }
        }

        #endregion

        #region IConfigValue

        public override string Display()
        {
            return WorkShop;
        }

        #endregion
    }
}
