/*
 * Stores sample working-hour entries and lists them on request. Each entry holds a factory value,
 * a required reference to a Process, a required shift date and a decimal hour count.
 * SampleWorkingHourConfig maps every property to table SAMPLE_WORKING_HOUR.
 * SampleWorkingHourController turns a SampleWorkingHourCriteria into one filtered, ordered and
 * paged query, adding each filter only when the matching criteria field is set.
 */
using System;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.OnWorkRecords;
using System.Linq;
using CYVIVO.Tech.Routings;
using CYVIVO.Resources;

namespace CYVIVO.MES.SampleWorkingHours
{
    /// <summary>
    /// 样品工时录入
    /// </summary>
    [Label( Description = "样品工时录入" )]
    [ConditionQueryType( typeof( SampleWorkingHourCriteria ) )]
    [RootEntity]
    [Serializable]
    public class SampleWorkingHour : DataEntity
    {
        /// <summary>
        /// 工厂
        /// </summary>
        [Label( Description = "工厂" )]
        public static readonly Property<OnWorkRecordEnum> FactoryNameProperty = P<SampleWorkingHour>.Register( e => e.FactoryName );

        /// <summary>
        /// 工序
        /// </summary>
        [Label( Description = "工序" )]
        [Required]
        public static readonly IRefIdProperty ProcessIdProperty = P<SampleWorkingHour>.RegisterRefId<double>( e => e.ProcessId );

        /// <summary>
        /// Paired with ProcessIdProperty through the second argument, so Process is reached through
        /// the key held in ProcessId.
        /// </summary>
        [Label( Description = "工序" )]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<SampleWorkingHour>.RegisterRef<Process>( e => e.Process, ProcessIdProperty );

        /// <summary>
        /// 日期
        /// </summary>
        [Label( Description = "日期" )]
        [Required]
        public static readonly Property<DateTime> ShiftDateProperty = P<SampleWorkingHour>.Register( e => e.ShiftDate );

        /// <summary>
        /// 工时
        /// </summary>
        [Label( Description = "工时" )]
        public static readonly Property<decimal> WorkingHourProperty = P<SampleWorkingHour>.Register( e => e.WorkingHour );

        public OnWorkRecordEnum FactoryName { get => GetProperty( FactoryNameProperty ); set => SetProperty( FactoryNameProperty, value ); }

        /// <summary>
        /// A non-nullable key, unlike the nullable MachineId of the equipment record, so an entry
        /// always carries a process id value.
        /// </summary>
        public double ProcessId { get => GetRefId( ProcessIdProperty ); set => SetRefId( ProcessIdProperty, value ); }

        public Process Process { get => GetRefEntity( ProcessProperty ); set => SetRefEntity( ProcessProperty, value ); }

        public DateTime ShiftDate { get => GetProperty( ShiftDateProperty ); set => SetProperty( ShiftDateProperty, value ); }

        public decimal WorkingHour { get => GetProperty( WorkingHourProperty ); set => SetProperty( WorkingHourProperty, value ); }
    }

    class SampleWorkingHourConfig : EntityConfig<SampleWorkingHour>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable( "SAMPLE_WORKING_HOUR" ).MapAllProperties();
            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }
    public class SampleWorkingHourController: DomainController
    {
        public virtual EntityList<SampleWorkingHour> GetSampleWorkingHourList( SampleWorkingHourCriteria criteria )
        {
            IEntityQueryer<SampleWorkingHour> query = Query<SampleWorkingHour>();
            
            // A criteria ProcessId of zero or below applies no process filter, so entries of every
            // process are returned.
            if ( criteria.ProcessId > 0 )
            {
                query.Where( p => p.ProcessId == criteria.ProcessId );
            }
            if( criteria.ShiftDate != null )
            {
                // Each bound is applied on its own and both are inclusive. With only BeginValue
                // set, every entry on or after that date is returned; with both set, entries dated
                // exactly on either bound are kept.
                if( criteria.ShiftDate.BeginValue != null ) query.Where( p => p.ShiftDate >= criteria.ShiftDate.BeginValue.Value );
                if( criteria.ShiftDate.EndValue != null ) query.Where( p => p.ShiftDate <= criteria.ShiftDate.EndValue.Value );
            }
            // The factory is compared only when the criteria supplies one.
            if ( criteria.FactoryName != null ) query.Where( p => p.FactoryName == criteria.FactoryName );
            // Sorting comes before paging, so PagingInfo slices the ordered result. The eager-load
            // options also load view properties with each entity.
            return query.OrderBy( criteria.OrderInfoList ).ToList( criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty() );
        }
    }
}
