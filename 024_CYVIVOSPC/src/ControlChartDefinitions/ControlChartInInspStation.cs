/*
 * Models the link between one control chart definition and one inspection station as a child
 * entity. Each of its two stored reference ids is paired with an entity-valued property registered
 * on that id. A save rule rejects a second row with the same definition and station.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.InspectionStations;
using System;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// 控制图定义和检验站台关系
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("检验站台")]
    public class ControlChartInInspStation : DataEntity
    {
        /// <summary>
        /// The station reference is registered as unidirectional, while the definition reference
        /// below is bidirectional; StationId casts the stored reference id to double on read.
        /// </summary>
        [Label("检验站台")]
        public static readonly IRefIdProperty StationIdProperty = P<ControlChartInInspStation>.RegisterRefId(e => e.StationId,
                                                                                               ReferenceType.Unidirectional);
        /// <summary>
        ///检验站台
        /// </summary>
        public double StationId
        {
            get { return (double)this.GetRefId(StationIdProperty); }
            set { this.SetRefId(StationIdProperty, value); }
        }

        /// <summary>
        /// Registered against StationIdProperty, so Station and StationId read and write the same
        /// reference through the entity and id accessors.
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> StationProperty = P<ControlChartInInspStation>.RegisterRef<InspectionStation>(e => e.Station, StationIdProperty);
        public InspectionStation Station
        {
            get { return this.GetRefEntity(StationProperty); }
            set { this.SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// 控制图定义
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<ControlChartInInspStation>.RegisterRefId(e => e.ControlChartDefinitionId,
                                                                                                                       ReferenceType.Bidirectional);
        /// <summary>
        /// Backed by the bidirectional ControlChartDefinitionIdProperty; the getter casts the
        /// stored id to double, like StationId.
        /// </summary>
        public double ControlChartDefinitionId
        {
            get { return (double)this.GetRefId(ControlChartDefinitionIdProperty); }
            set { this.SetRefId(ControlChartDefinitionIdProperty, value); }
        }

        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<ControlChartInInspStation>.RegisterRef<ControlChartDefinition>(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        public ControlChartDefinition ControlChartDefinition
        {
            get { return this.GetRefEntity(ControlChartDefinitionProperty); }
            set { this.SetRefEntity(ControlChartDefinitionProperty, value); }
        }
    }

    [DisplayName("控制图定义与检验站台关系保存验证规则")]
    [Description("控制图绑定下的检验站台不能重复")]
    public class ControlChartInInspStationNotDuplicateRule : NotDuplicateRule<ControlChartInInspStation>
    {
        /// <summary>
        /// Duplicates are judged on the pair of definition id and station id: a station may appear
        /// under several definitions but only once within the same definition.
        /// </summary>
        public ControlChartInInspStationNotDuplicateRule()
        {
            this.Properties.Add(ControlChartInInspStation.ControlChartDefinitionIdProperty);
            this.Properties.Add(ControlChartInInspStation.StationIdProperty);
            this.MessageBuilder = e => "检验站台不能重复".L10N();
        }
    }
}
