/*
 * Holds one portal switch that decides whether ASN deletion is checked. Display formats it into a
 * labelled text. Unlike the other configs here, PortalAsnConfig builds a fresh default object on
 * each read.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region PortalAsnConfigValue
    [RootEntityAttribute]
    [Label("门户ASN配置值")]
    [Serializable]
    public class PortalAsnConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否校验删除ASN
        /// </summary>
        [Label("是否校验删除ASN")]
        public static readonly Property<bool> IsCheckDeleteAsnProperty = P<PortalAsnConfigValue>.Register(e => e.IsCheckDeleteAsn);
        public bool IsCheckDeleteAsn
        {
            get { return GetProperty(IsCheckDeleteAsnProperty); }
            set { SetProperty(IsCheckDeleteAsnProperty, value); }
        }

        public override string Display()
        {
            // Formats the bool into the label. The default shows as "是否校验删除ASN：False ", keeping
            // the trailing space from the format string.
            return string.Format("是否校验删除ASN：{0} ", IsCheckDeleteAsn);
        }
    }


    [DisplayName("门户ASN相关配置")]
    [Description("门户ASN相关配置")]
    public class PortalAsnConfig : ModuleConfig<PortalAsnConfigValue>
    {
        /// <summary>
        /// Each read returns a new, independent object. Unlike the shared defaults in the other
        /// configs, changing one returned value does not affect later reads.
        /// </summary>
        public override PortalAsnConfigValue DefaultValue
        {
            get { return new PortalAsnConfigValue(); }
        }
    }
    #endregion
}
