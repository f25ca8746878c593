/*
 * Declares the material return andon setting attached to the tufting production note. It holds one
 * andon link, ReturnAndon, as a nullable id plus an Andon reference. Unlike the other value
 * classes here, its id accessors use GetRefId and SetRefId instead of the nullable-id variants.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    ///	退料安灯配置
    /// </summary>
    [Description("退料安灯配置")]
    [DisplayName("退料安灯配置")]
    [ConfigForEntity(typeof(MES.LawnWorkOrders.TuftingProdNotes.TuftingProdNote))]
    public class MaterialReturnAndonConfig : ModuleConfig<MaterialReturnAndonConfigValue>
    {
        /// <summary>
        /// There is one default value for each config object, created at construction and shared
        /// across reads.
        /// </summary>
        public override MaterialReturnAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly MaterialReturnAndonConfigValue defaultValue = new MaterialReturnAndonConfigValue();
    }


   /// <summary>
   /// 退料安灯维护项
   /// </summary>
   [Label("退料安灯维护项")]
   [RootEntity]
   [Serializable]
   public class MaterialReturnAndonConfigValue:ConfigValue
   {
       /// <summary>
       /// 退料安灯
       /// </summary>
       [Label("退料安灯")]
       public static readonly IRefIdProperty ReturnAndonIdProperty = P<MaterialReturnAndonConfigValue>.RegisterRefId<double>(e => e.ReturnAndonId);
       /// <summary>
       /// 退料安灯
       /// </summary>
       public double? ReturnAndonId
       {
           // The getter casts the result of GetRefId to double?, and the setter passes the
           // nullable value straight to SetRefId.
           get { return (double?)GetRefId(ReturnAndonIdProperty); }
           set { SetRefId(ReturnAndonIdProperty, value); }
       }

       /// <summary>
       /// 退料安灯
       /// </summary>
       public static readonly RefEntityProperty<Andon> ReturnAndonProperty = P<MaterialReturnAndonConfigValue>.RegisterRef(e => e.ReturnAndon, ReturnAndonIdProperty);
       /// <summary>
       /// 退料安灯
       /// </summary>
       public Andon ReturnAndon
       {
           // The Andon is resolved through ReturnAndonProperty, which is keyed by
           // ReturnAndonIdProperty.
           get { return GetRefEntity(ReturnAndonProperty); }
           set { SetRefEntity(ReturnAndonProperty, value); }
       }
   }

}
