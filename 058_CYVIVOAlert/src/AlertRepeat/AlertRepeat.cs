/*
 * A stored record of the latest content for an alert, keyed by AlertId. AlerterRepeatController
 * compares this record's update time to decide whether a repeat may be sent. AlerterRepeatConfig
 * maps the entity to the AL_ALERTER_REPEAT table with every property as a column.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.Alert.AlertRepeat
{
    /// <summary>
    /// 重复预警
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("重复预警")]
    public class AlerterRepeat : DataEntity
    {
        #region 构造函数

        public AlerterRepeat()
        {
        }

        #endregion

        [Required]
        [Label("内容")]
        [MaxLength(80)]
        public static readonly Property<string> ContentsProperty = P<AlerterRepeat>.Register(e => e.Contents);
        public string Contents
        {
            get { return this.GetProperty(ContentsProperty); }
            set { this.SetProperty(ContentsProperty, value); }
        }

 
        /// <summary>
        /// AlertId has no Required attribute, so a record whose id was never set holds the int
        /// default of 0.
        /// </summary>
        public static readonly Property<int> AlertIdProperty = P<AlerterRepeat>.Register(e => e.AlertId);
        public int AlertId
        {
            get { return this.GetProperty(AlertIdProperty); }
            set { this.SetProperty(AlertIdProperty, value); }
        }

    }


    /// <summary>
    /// 重复预警的配置
    /// </summary>
    internal class AlerterRepeatConfig : EntityConfig<AlerterRepeat>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_ALERTER_REPEAT").MapAllProperties();

            // The column is declared with length MAX, so the 80-character limit comes only from
            // the MaxLength attribute on the property.
            Meta.Property(AlerterRepeat.ContentsProperty).ColumnMeta.HasLength("MAX");

            Meta.EnablePhantoms();

        }
    }
}
