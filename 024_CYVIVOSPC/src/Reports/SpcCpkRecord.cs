/*
 * Defines the CPK record root entity and maps it to SPC_CPK_REC. It stores a project name, the
 * nullable CPK, Ca and Cp values, a Digits precision, and references to an inspection station and
 * a control chart definition. Each of the three nullable values has a read-only string property,
 * registered with a compute delegate and with the source property. The stored number therefore
 * keeps full precision, while the display string is rounded to Digits places. All three display
 * getters follow one pattern: null stays null, and anything else is rounded with Math.Round and
 * turned into text.
 */
using System;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.SPC;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.InspectionStations;
using CYVIVO.SPC.ControlChartDefinitions;

namespace CYVIVO.SPC.Reports
{
    /// <summary>
    /// CPK记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("CPK记录")]
    [DisplayMember("ProjectName")]
    public class SpcCpkRecord : DataEntity
    {
        /// <summary>
        /// 监控项目
        /// </summary>
        [Label("监控项目")]
        public static readonly Property<string> ProjectNameProperty = P<SpcCpkRecord>.Register(e => e.ProjectName);
        /// <summary>
        /// 监控项目
        /// </summary>
        public string ProjectName
        {
            get { return GetProperty(ProjectNameProperty); }
            set { SetProperty(ProjectNameProperty,value); }
        }

        /// <summary>
        /// CPK
        /// </summary>
        [Label("CPK")]
        public static readonly Property<double?> CPKProperty = P<SpcCpkRecord>.Register(e => e.CPK);
        /// <summary>
        /// CPK
        /// </summary>
        public double? CPK
        {
            // Null means no CPK is stored for this record; the CPK display property then also
            // reads null.
            get { return GetProperty(CPKProperty); }
            set { SetProperty(CPKProperty,value); }
        }

        /// <summary>
        /// Ca
        /// </summary>
        [Label("Ca")]
        public static readonly Property<double?> CaProperty = P<SpcCpkRecord>.Register(e => e.Ca);
        /// <summary>
        /// Ca
        /// </summary>
        public double? Ca
        {
            get { return GetProperty(CaProperty); }
            set { SetProperty(CaProperty,value); }
        }

        /// <summary>
        /// Cp
        /// </summary>
        [Label("Cp")]
        public static readonly Property<double?> CpProperty = P<SpcCpkRecord>.Register(e => e.Cp);
        /// <summary>
        /// Cp
        /// </summary>
        public double? Cp
        {
            get { return GetProperty(CpProperty); }
            set { SetProperty(CpProperty,value); }
        }

        /// <summary>
        /// 检验站台Id
        /// </summary>
        [Label("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<SpcCpkRecord>.RegisterRefId(e => e.InspectionStationId);
        /// <summary>
        /// 检验站台Id
        /// </summary>
        public double InspectionStationId
        {
            // The stored reference id is cast to double, the id type used across these entities.
            // Unlike the queue field link, this reference is registered without a reference type
            // argument.
            get { return (double)GetRefId(InspectionStationIdProperty); }
            set { SetRefId(InspectionStationIdProperty, value); }
        }

        /// <summary>
        /// 检验站台
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<SpcCpkRecord>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);
        /// <summary>
        /// 检验站台
        /// </summary>
        public InspectionStation InspectionStation
        {
            get { return GetRefEntity( InspectionStationProperty); }
            set { SetRefEntity(InspectionStationProperty, value); }
        }

        /// <summary>
        /// 控制图定义Id
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcCpkRecord>.RegisterRefId(e => e.ControlChartDefinitionId);
        /// <summary>
        /// 控制图定义Id
        /// </summary>
        public double ControlChartDefinitionId
        {
            get { return (double)GetRefId(ControlChartDefinitionIdProperty); }
            set { SetRefId(ControlChartDefinitionIdProperty, value); }
        }

        /// <summary>
        /// 控制图定义
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcCpkRecord>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// 控制图定义
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get { return GetRefEntity( ControlChartDefinitionProperty); }
            set { SetRefEntity(ControlChartDefinitionProperty, value); }
        }

        /// <summary>
        /// 数据精度
        /// </summary>
        [Label("数据精度")]
        public static readonly Property<int> DigitsProperty = P<SpcCpkRecord>.Register(e => e.Digits);
        /// <summary>
        /// 数据精度
        /// </summary>
        public int Digits
        {
            // Digits is the number of decimal places used for all three display strings.
            // Math.Round accepts only 0 to 15 here and throws ArgumentOutOfRangeException outside
            // that range.
            get { return GetProperty(DigitsProperty); }
            set { SetProperty(DigitsProperty,value); }
        }

        /// <summary>
        /// CPK只读到前端
        /// </summary>
        [Label("CPK只读")]
        public static readonly Property<string> CpkDisplayProperty = P<SpcCpkRecord>.RegisterReadOnly(e => e.CpkDisplay,e=>e.GetCpkDisplay(),CPKProperty);
        /// <summary>
        /// CPK只读到前端
        /// </summary>
        public string CpkDisplay
        {
            // The value comes from GetCpkDisplay through the delegate given at registration, where
            // CPKProperty is passed as the property this one depends on.
            get { return GetProperty(CpkDisplayProperty); }
        }
        
        private string GetCpkDisplay()
        {
            // Returns null rather than an empty string when CPK is missing.
            if (!CPK.HasValue) return null;
            // Math.Round on a double uses round-half-to-even by default, and ToString uses the
            // current culture. For example, CPK 1.33456 with Digits 2 gives "1.33", and 0.125 with
            // Digits 2 gives 0.12, not 0.13.
            return Math.Round(CPK.Value, Digits).ToString();
        }
        /// <summary>
        /// Ca只读到前端
        /// </summary>
        [Label("Ca只读")]
        public static readonly Property<string> CaDisplayProperty = P<SpcCpkRecord>.RegisterReadOnly(e => e.CaDisplay, e => e.GetCaDisplay(),CaProperty);
        /// <summary>
        /// Ca只读到前端
        /// </summary>
        public string CaDisplay
        {
            get { return GetProperty(CaDisplayProperty); }
        }
        
        private string GetCaDisplay()
        {
            if (!Ca.HasValue) return null;
            // Uses the same rounding as the CPK display; for example, Ca 0.0456 with Digits 3
            // gives 0.046.
            return Math.Round(Ca.Value, Digits).ToString();
        }
        /// <summary>
        /// Cp只读到前端
        /// </summary>
        [Label("Cp只读")]
        public static readonly Property<string> CpDisplayProperty = P<SpcCpkRecord>.RegisterReadOnly(e => e.CpDisplay, e => e.GetCpDisplay(),CpProperty);
        /// <summary>
        /// Cp只读到前端
        /// </summary>
        public string CpDisplay
        {
            get { return GetProperty(CpDisplayProperty); }
        }
        
        /// <summary>
        /// Mirrors GetCpkDisplay for Cp, so a change to the rounding rule has to be made in all
        /// three methods to keep the displays consistent.
        /// </summary>
        private string GetCpDisplay()
        {
            if (!Cp.HasValue) return null;
            return Math.Round(Cp.Value, Digits).ToString();
        }
    }

    internal class SpcCpkRecordConfig : EntityConfig<SpcCpkRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties to SPC_CPK_REC; unlike the other
            // configs, no column sizes are overridden here.
            Meta.MapTable("SPC_CPK_REC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
