/*
 * Stores a code and name pair as a child row of a production flow card, linked to the card by a
 * Strong id reference and a matching entity reference registered against that id. As in the detail
 * rows, values live in the base DataEntity's property store through static descriptors, and the
 * accessors only delegate to it. The config class maps the entity to table DTRC_FLOW_CARD_MODEL
 * and indexes the card id.
 */
using CYVIVO.DataTrace.Base;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    /// <summary>
    /// 生产流转卡校准设备
    /// </summary>
    [LabelAttribute("生产流转卡校准设备")]
    [ChildEntity]
    [Serializable]
    public class DataTraceProdFlowCardModel : DataEntity
    {

        #region IRefId - DataTraceProdFlowCardId : Double

        /// <summary>
        /// IRefId-流转卡
        /// </summary>
        [LabelAttribute("流转卡")]
        public static readonly IRefIdProperty DataTraceProdFlowCardIdProperty = P<DataTraceProdFlowCardModel>.RegisterRefId<double>(e => e.DataTraceProdFlowCardId, ReferenceType.Strong);

        /// <summary>
        /// 流转卡
        /// </summary>		
        public double DataTraceProdFlowCardId
        {
            // The Strong parent id is a non-nullable double, so a row always reports a number
            // here.
            get { return GetRefId(DataTraceProdFlowCardIdProperty); }
            set { SetRefId(DataTraceProdFlowCardIdProperty, value); }
        }

        #endregion



        #region RefEntity - DataTraceProdFlowCard : DataTraceProdFlowCard

        /// <summary>
        /// RefEntity-流转卡
        /// </summary>	        
        public static readonly RefEntityProperty<DataTraceProdFlowCard> DataTraceProdFlowCardProperty = P<DataTraceProdFlowCardModel>.RegisterRef<DataTraceProdFlowCard>(e => e.DataTraceProdFlowCard, DataTraceProdFlowCardIdProperty);

        /// <summary>
        /// 流转卡
        /// </summary>        
        public DataTraceProdFlowCard DataTraceProdFlowCard
        {
            // Tied at registration to DataTraceProdFlowCardIdProperty, so this and the id above
            // are one link.
            get { return GetRefEntity<DataTraceProdFlowCard>(DataTraceProdFlowCardProperty); }
            set { SetRefEntity(DataTraceProdFlowCardProperty, value); }
        }

        #endregion



        #region Property - Code:String

        /// <summary>
        /// 校准设备编码
        /// </summary>
        [LabelAttribute("校准设备编码")]
        public static readonly Property<string> CodeProperty = P<DataTraceProdFlowCardModel>.Register<string>(e => e.Code);

        /// <summary>
        /// 校准设备编码
        /// </summary>
        public string Code
        {
            // Code string with no validation or uniqueness declared in this class.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        #endregion

        #region Property - Name:String

        /// <summary>
        /// 校准设备名称
        /// </summary>
        [LabelAttribute("校准设备名称")]
        public static readonly Property<string> NameProperty = P<DataTraceProdFlowCardModel>.Register<string>(e => e.Name);

        /// <summary>
        /// 校准设备名称
        /// </summary>
        public string Name
        {
            // Stored independently of Code; nothing here checks that the two correspond.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        #endregion

    }

    /// <summary>
    /// Supplies the persistence metadata for DataTraceProdFlowCardModel through
    /// EntityConfig&lt;T&gt;.
    /// </summary>
    class DataTraceProdFlowCardModelConfig : CYVIVO.MetaModel.EntityConfig<DataTraceProdFlowCardModel>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property of this entity to DTRC_FLOW_CARD_MODEL.
            Meta.MapTable("DTRC_FLOW_CARD_MODEL").MapAllProperties();

            // Indexes the parent card id, the only index declared for this table.
            Meta.Property(DataTraceProdFlowCardModel.DataTraceProdFlowCardIdProperty).HasIndex();
        }
    }

}
