/*
 * Adds four inherited registered properties to every subclass: the creator, creation time, updater
 * and update time of the source document. Nothing in this class fills them, so whatever builds a
 * trace entity has to set them itself.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Base.Common
{
    /// <summary>
    /// 追溯数据基类：记下来源单据的创建人/时间、修改人/时间
    /// </summary>
    [Serializable]
    [Label("追溯数据")]
    public abstract class DataTraceEntityBase : DataEntity
    {
        /// <summary>
        /// 来源创建人
        /// </summary>
        [Label("来源创建人")]
        public static readonly Property<double> SrcCreateByProperty = P<DataTraceEntityBase>.Register(e => e.SrcCreateBy);
        /// <summary>
        /// Plain double, not registered with RegisterRefId, so there is no entity property for
        /// navigating from this id. SrcUpdateBy below is the same.
        /// </summary>
        public double SrcCreateBy
        {
            get { return this.GetProperty(SrcCreateByProperty); }
            set { this.SetProperty(SrcCreateByProperty, value); }
        }

        /// <summary>
        /// 来源创建时间
        /// </summary>
        [Label("来源创建时间")]
        public static readonly Property<DateTime> SrcCreateDateProperty = P<DataTraceEntityBase>.Register(e => e.SrcCreateDate);
        /// <summary>
        /// Non-nullable DateTime, so a missing source time cannot be stored as null.
        /// </summary>
        public DateTime SrcCreateDate
        {
            get { return this.GetProperty(SrcCreateDateProperty); }
            set { this.SetProperty(SrcCreateDateProperty, value); }
        }

        /// <summary>
        /// 来源修改人
        /// </summary>
        [Label("来源修改人")]
        public static readonly Property<double> SrcUpdateByProperty = P<DataTraceEntityBase>.Register(e => e.SrcUpdateBy);
        public double SrcUpdateBy
        {
            get { return this.GetProperty(SrcUpdateByProperty); }
            set { this.SetProperty(SrcUpdateByProperty, value); }
        }

        /// <summary>
        /// 来源修改时间
        /// </summary>
        [Label("来源修改时间")]
        public static readonly Property<DateTime> SrcUpdateDateProperty = P<DataTraceEntityBase>.Register(e => e.SrcUpdateDate);
        public DateTime SrcUpdateDate
        {
            get { return this.GetProperty(SrcUpdateDateProperty); }
            set { this.SetProperty(SrcUpdateDateProperty, value); }
        }
    }
}
