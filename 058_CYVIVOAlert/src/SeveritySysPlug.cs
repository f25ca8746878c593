/*
 * A child entity that links a severity to a push plug-in and holds parameter text for that link.
 * It stores two reference ids, PushPlugId and the parent SeverityId, each paired with an entity
 * property for navigation. It also holds a Config string of up to 4000 characters and a read-only
 * PushPlugName taken from the referenced plug-in's Name. SeveritySysPlugConfig maps the entity to
 * the AL_SERVERITY_PLUG table with every property as a column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Sender;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Alert
{
	/// <summary>
	/// 触发任务
	/// </summary>
	[ChildEntity]
    [Serializable]
    [Label("触发任务")]
    public class SeveritySysPlug : DataEntity
    {
        #region Property

        /// <summary>
        /// This is an Entity-type reference, and the PushPlug property below is registered against
        /// this id.
        /// </summary>
        public static readonly IRefIdProperty PushPlugIdProperty = P<SeveritySysPlug>.RegisterRefId<double>(e => e.PushPlugId, ReferenceType.Entity);
        /// <summary>
        /// 预警发送插件Id
        /// </summary>
        public double PushPlugId
        {
            get { return this.GetRefId(PushPlugIdProperty); }
            set { this.SetRefId(PushPlugIdProperty, value); }
        }

        public static readonly RefEntityProperty<PushPlug> PushPlugProperty = P<SeveritySysPlug>.RegisterRef<PushPlug>(e => e.PushPlug, PushPlugIdProperty);
        /// <summary>
        /// 预警发送插件
        /// </summary>
		public PushPlug PushPlug
        {
            get { return this.GetRefEntity(PushPlugProperty); }
            set { this.SetRefEntity(PushPlugProperty, value); }
        }

        
        /// <summary>
        /// Registered as a Parent reference, this ties each row to its owning Severity.
        /// </summary>
        public static readonly IRefIdProperty SeverityIdProperty = P<SeveritySysPlug>.RegisterRefId<double>(e => e.SeverityId, ReferenceType.Parent);
        public double SeverityId
        {
            get { return this.GetRefId(SeverityIdProperty); }
            set { this.SetRefId(SeverityIdProperty, value); }
        }

        public static readonly RefEntityProperty<Severity> SeverityProperty = P<SeveritySysPlug>.RegisterRef<Severity>(e => e.Severity, SeverityIdProperty);
		public Severity Severity
        {
            get { return this.GetRefEntity(SeverityProperty); }
            set { this.SetRefEntity(SeverityProperty, value); }
        }

        [Label("参数配置")]
        [MaxLength(4000)]
        public static readonly Property<string> ConfigProperty = P<SeveritySysPlug>.Register<string>(e => e.Config);
        public string Config
        {
            get { return this.GetProperty(ConfigProperty); }
            set { this.SetProperty(ConfigProperty, value); }
        }

        [Label("推送模块名称")]
        public static readonly Property<string> PushPlugNameProperty = P<SeveritySysPlug>.RegisterView(e => e.PushPlugName, p => p.PushPlug.Name);
        public string PushPlugName
        {
            get { return this.GetProperty(PushPlugNameProperty); }
        }

        #endregion

    }


    internal class SeveritySysPlugConfig : EntityConfig<SeveritySysPlug>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_SERVERITY_PLUG").MapAllProperties();

            // This column length matches the MaxLength(4000) on ConfigProperty, so the property
            // check and the column agree on the same limit.
            Meta.Property(SeveritySysPlug.ConfigProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();

        }
    }
}
