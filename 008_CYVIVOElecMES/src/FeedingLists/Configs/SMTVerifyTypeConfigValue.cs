/*
 * Configuration value that holds the SMT program verification type as a managed property. It
 * defaults to WoBom and displays as that type's label.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
namespace CYVIVO.Elec.MES.FeedingLists.Configs
{
    /// <summary>
    /// SMT程序校验类型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("SMT程序校验类型")]
    public class SMTVerifyTypeConfigValue : ConfigValue
    {
        public SMTVerifyTypeConfigValue()
        {
            // New instances start as WoBom until another value is set.
            this.VerifyType = VerifyType.WoBom;
        }

        /// <summary>
        /// 进料校验类型
        /// </summary>
        [Label("SMT程序校验类型")]
        public static readonly Property<VerifyType> VerifyTypeProperty = P<SMTVerifyTypeConfigValue>.Register(e => e.VerifyType);
        public VerifyType VerifyType
        {
            get { return GetProperty(VerifyTypeProperty); }
            set { SetProperty(VerifyTypeProperty, value); }
        }

        public override string Display()
        {
            // Display returns the enum value's label text rather than its member name.
            return this.VerifyType.ToLabel();
        }

    }
}
