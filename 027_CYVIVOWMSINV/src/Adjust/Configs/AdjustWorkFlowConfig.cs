/*
 * Defines a module setting that decides whether adjustment documents go through workflow approval
 * when they are audited. AdjustWorkFlowConfig supplies a default value object with EnableWorkFlow
 * turned off. AdjustWorkFlowConfigValue stores that flag as a registered managed property, which
 * is read and written through GetProperty and SetProperty.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Inventory;
using CYVIVO.Resources;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.WorkFlow.Base;

namespace CYVIVO.WMS.INV.Adjust.Configs
{
    #region   AdjustWorkFlowConfig
    [DisplayName("审核启用工作流")]
    [Description("单据审核时是否启用工作流")]

    public class AdjustWorkFlowConfig : ModuleConfig<AdjustWorkFlowConfigValue>
    {
        public override AdjustWorkFlowConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// Built once per config instance and returned by every DefaultValue call, so callers share
        /// this one object.
        /// </summary>
        readonly AdjustWorkFlowConfigValue defaultValue = new AdjustWorkFlowConfigValue() { EnableWorkFlow = false };
    }
    #endregion

    [Serializable]
    [CYVIVO.RootEntityAttribute()]
    [Label("库存调整是否启用工作流")]
    public class AdjustWorkFlowConfigValue : ConfigValue
    {
        #region   Enterable
        /// <summary>
        /// 启用工作流,
        /// </summary>
        [Label("启用工作流")]
        public static readonly Property<bool> EnableWorkFlowProperty = P<AdjustWorkFlowConfigValue>.Register(e => e.EnableWorkFlow);

        public bool EnableWorkFlow
        {
            get { return GetProperty(EnableWorkFlowProperty); }
            set { SetProperty(EnableWorkFlowProperty, value); }
        }





        #endregion
        #region   Display
        public override string Display()
        {
            // Shows the flag as its bool text, for example "False" for the default.
            return this.EnableWorkFlow.ToString();
        }
        #endregion
    }
}
