/*
 * Registers one module config shared by four entity types, SupermarketGrassNote, TuftingProdNote,
 * AdhesiveBackNote and SilkWOProdNote, with SupGrassAndonConfigValue as its value type.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes;
using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    [DisplayName("首件确认安灯维护项")]
    [Description("首件确认安灯维护项")]
    [ConfigForEntity(typeof(SupermarketGrassNote))]
    [ConfigForEntity(typeof(TuftingProdNote))]
    [ConfigForEntity(typeof(AdhesiveBackNote))]
    [ConfigForEntity(typeof(SilkWOProdNote))]
    public partial class SupGrassAndonConfig : ModuleConfig<SupGrassAndonConfigValue>
    {

        /// <summary>
        /// Created once per config object; each DefaultValue read returns this same instance, with
        /// all three Andon references and PushWay left unset.
        /// </summary>
        private readonly SupGrassAndonConfigValue defaultValue = new SupGrassAndonConfigValue();
        public override SupGrassAndonConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
