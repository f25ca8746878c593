/*
 * Defines a production-progress report row whose data comes from a database view rather than its
 * own table. The nested config builds a query that starts from daily schedule records and joins
 * each one to its process tech order, to that order's product order and to the WIP resource. It
 * projects one row per daily schedule, and MapAllProperties maps that projection onto the
 * registered properties. Each column is a static registered Property<T> plus an instance accessor
 * that reads and writes through GetProperty and SetProperty, so values live in the managed
 * property store and not in C# fields.
 */
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels
{
    /// <summary>
    /// 生产进度
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label( "生产进度" )]
    public class DetailProductProcess : Entity<double>
    {
        #region MetaObject

        /// <summary>
        /// Its generic argument ties this config to DetailProductProcess, and its ConfigMeta
        /// defines where the rows come from.
        /// </summary>
        class DetailProductProcessEntityConfig : EntityConfig<DetailProductProcess>
        {
            protected override void ConfigMeta()
            {
                // The query is wrapped in a Func, so it is built anew each time the delegate is
                // invoked, not once at config time. All three joins use Join rather than the
                // LeftJoin seen in the process tech order view, so a daily schedule with no
                // matching process tech order, product order or WIP resource yields no row. The
                // product order is reached through the schedule's ProcessTechOrder navigation. Id
                // is the schedule's own Id, giving one row per daily schedule, and Shift_Name
                // comes through the Shift navigation.
                Func<IQuery> query = () => DB.Query<DailySchedule>( "dailySchedule" ).Join<ProcessTechOrder>( "processTechOrder", ( ds, pto ) => ds.ProcessTechOrderId == pto.Id )
                .Join<ProductOrder>( "productOrder", ( ds, po ) => ds.ProcessTechOrder.ProductOrderId == po.Id )
                .Join<CYVIVO.Resources.WipResources.WipResource>( "wipResource", ( ds, wr ) => ds.WipResourceId == wr.Id )
                .Select<ProcessTechOrder, ProductOrder, CYVIVO.Resources.WipResources.WipResource>( ( ds, pto, po, wr ) => new
                {
                    Id = ds.Id,
                    Process_Tech_Order = pto.Code,
                    Production_Date = ds.ProductionDate,
                    Wip_Resource_Name = wr.Name,
                    Qty = ds.Qty,
                    Cost_Hour = ds.CostHour,
                    Shift_Name = ds.Shift.Name,
                    Sam = ds.Sam,
                    Data_Source = ds.DataSource,
                    Process_Tech_Order_Id = ds.ProcessTechOrderId,
                    Product_Order_Id = po.Id
                } ).ToQuery();
                // MapAllProperties pairs the projected columns with the registered properties.
                // Each alias is the underscore-separated form of a property name (Cost_Hour for
                // CostHour, Wip_Resource_Name for WipResourceName), so a property and its alias
                // must be renamed together.
                this.Meta.MapView( query ).MapAllProperties();
            }
        }

        #endregion MetaObject

        #region 基本属性

        /// <summary>
        /// 制程工艺单
        /// </summary>
        [Label( "制程工艺单" )]
        public static readonly Property<string> ProcessTechOrderProperty = P<DetailProductProcess>.Register( e => e.ProcessTechOrder );

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label( "生产日期" )]
        public static readonly Property<DateTime> ProductionDateProperty = P<DetailProductProcess>.Register( e => e.ProductionDate );

        /// <summary>
        /// 资源名称
        /// </summary>
        [Label( "资源名称" )]
        public static readonly Property<string> WipResourceNameProperty = P<DetailProductProcess>.Register( e => e.WipResourceName );

        /// <summary>
        /// 数量
        /// </summary>
        [Label( "数量" )]
        public static readonly Property<decimal> QtyProperty = P<DetailProductProcess>.Register( e => e.Qty );

        /// <summary>
        /// 消耗工时
        /// </summary>
        [Label( "消耗工时" )]
        public static readonly Property<decimal> CostHourProperty = P<DetailProductProcess>.Register( e => e.CostHour );

        /// <summary>
        /// 班次
        /// </summary>
        [Label( "班次" )]
        public static readonly Property<string> ShiftNameProperty = P<DetailProductProcess>.Register( e => e.ShiftName );

        /// <summary>
        /// 工艺定额
        /// </summary>
        [Label( "工艺定额" )]
        public static readonly Property<decimal> SamProperty = P<DetailProductProcess>.Register( e => e.Sam );

        /// <summary>
        /// 数据来源
        /// </summary>
        [Label( "数据来源" )]
        public static readonly Property<SourceType> DataSourceProperty = P<DetailProductProcess>.Register( e => e.DataSource );

        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        [Label( "制程工艺单ID" )]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<DetailProductProcess>.Register( e => e.ProcessTechOrderId );

        /// <summary>
        /// 生产订单ID
        /// </summary>
        [Label( "生产订单ID" )]
        public static readonly Property<double> ProductOrderIdProperty = P<DetailProductProcess>.Register( e => e.ProductOrderId );

        /// <summary>
        /// 制程工艺单
        /// </summary>
        public string ProcessTechOrder
        {
            // Holds the process tech order's Code, not its Id; the numeric key is in
            // ProcessTechOrderId.
            get { return GetProperty( ProcessTechOrderProperty ); }
            set { SetProperty( ProcessTechOrderProperty, value ); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime ProductionDate
        {
            // Comes from the schedule row's ProductionDate; the view has one row per schedule
            // record, not one per date.
            get { return GetProperty( ProductionDateProperty ); }
            set { SetProperty( ProductionDateProperty, value ); }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string WipResourceName
        {
            get { return GetProperty( WipResourceNameProperty ); }
            set { SetProperty( WipResourceNameProperty, value ); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty, CostHour and Sam are decimal copies of the schedule's own Qty, CostHour and Sam
            // columns; the query does no summing or grouping.
            get { return GetProperty( QtyProperty ); }
            set { SetProperty( QtyProperty, value ); }
        }

        /// <summary>
        /// 消耗工时
        /// </summary>
        public decimal CostHour
        {
            get { return GetProperty( CostHourProperty ); }
            set { SetProperty( CostHourProperty, value ); }
        }

        /// <summary>
        /// 班次
        /// </summary>
        public string ShiftName
        {
            get { return GetProperty( ShiftNameProperty ); }
            set { SetProperty( ShiftNameProperty, value ); }
        }

        /// <summary>
        /// 工艺定额
        /// </summary>
        public decimal Sam
        {
            get { return GetProperty( SamProperty ); }
            set { SetProperty( SamProperty, value ); }
        }

        /// <summary>
        /// 数据来源
        /// </summary>
        public SourceType DataSource
        {
            // Typed as SourceType and filled from the schedule's DataSource column.
            get { return GetProperty( DataSourceProperty ); }
            set { SetProperty( DataSourceProperty, value ); }
        }

        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return GetProperty( ProcessTechOrderIdProperty ); }
            set { SetProperty( ProcessTechOrderIdProperty, value ); }
        }

        /// <summary>
        /// 生产订单ID
        /// </summary>
        public double ProductOrderId
        {
            // Filled from the joined product order's Id, which the join condition makes equal to
            // the process tech order's ProductOrderId.
            get { return GetProperty( ProductOrderIdProperty ); }
            set { SetProperty( ProductOrderIdProperty, value ); }
        }
        #endregion 基本属性
    }
}
