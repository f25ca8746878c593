/*
 * Fetches energy data from the meter gatherer service for one meter, from a start time until the
 * database's current time, and stamps each returned row with that time.
 * EcemsMerDetailQueryCriteria carries the meter code and start time as strings, and its Equals
 * helper sets a field chosen by a property expression and returns the criteria for chaining.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ECEMS;
using CYVIVO.EventMessages.ECEMS.Datas;
using CYVIVO.Services;

namespace CYVIVO.MES.Instruments
{
    /// <summary>
    /// ECEMS 表计明细查询条件：表计（回路）编码与采集开始时间
    /// </summary>
    public class EcemsMerDetailQueryCriteria
    {
        /// <summary>
        /// 表计（回路）编码
        /// </summary>
        public string metercode { get; set; }

        /// <summary>
        /// 采集开始时间（yyyy-MM-dd HH:mm:ss）
        /// </summary>
        public string collecttime { get; set; }

        /// <summary>
        /// 条件字段等于给定值
        /// </summary>
        public EcemsMerDetailQueryCriteria Equals(Expression<Func<EcemsMerDetailQueryCriteria, string>> field, string value)
        {
            // The expression must be a plain property access such as c => c.metercode; any other
            // shape fails these casts.
            var property = (System.Reflection.PropertyInfo)((MemberExpression)field.Body).Member;
            property.SetValue(this, value);
            return this;
        }
    }

    /// <summary>
    /// ECEMS 能源数据：经采集器接口取表计自开始时间至今的用量，各行记下取数时间
    /// </summary>
    public class ECEMSBaseController : DomainController
    {
        public virtual EcemsBaseReturn GetEcemsBaseReturns(EcemsMerDetailQueryCriteria criteria)
        {
            var serviceTime = RF.Find<Instrument>().GetDbTime();
            var result = AppRuntime.Service.Resolve<IInstrumentGather>().GetEcemsGather(criteria.metercode, criteria.collecttime, serviceTime.ToString("yyyy-MM-dd HH:mm:ss"));
            result?.data?.ForEach(p => p.servicetime = serviceTime);
            // A null reply becomes an empty EcemsBaseReturn, so callers never receive null.
            return result ?? new EcemsBaseReturn();
        }
    }
}
