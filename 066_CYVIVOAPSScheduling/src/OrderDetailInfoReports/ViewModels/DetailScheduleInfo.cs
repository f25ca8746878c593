/*
 * Carries schedule details for a process tech order: plan number, resource code and name, process
 * quota, planned quantity, planned begin and end times, and the planned times of the preceding and
 * following process. Unlike the two entity types beside it, it derives from ViewModel and defines
 * no entity config or query mapping, so its values are only what code assigns through the setters.
 * Each column pairs a static registered Property<T> with an instance accessor that goes through
 * GetProperty and SetProperty.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels
{
    /// <summary>
    /// 排程信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label( "排程信息" )]
    public class DetailScheduleInfo : ViewModel
    {
        #region 基本属性

        /// <summary>
        /// 制程工艺单
        /// </summary>
        [Label( "制程工艺单" )]
        public static readonly Property<string> ProcessTechOrderProperty = P<DetailScheduleInfo>.Register( e => e.ProcessTechOrder );

        /// <summary>
        /// 计划单号
        /// </summary>
        [Label( "计划单号" )]
        public static readonly Property<string> PlanNoProperty = P<DetailScheduleInfo>.Register( e => e.PlanNo );

        /// <summary>
        /// 资源编号
        /// </summary>
        [Label( "资源编号" )]
        public static readonly Property<string> WipResourceCodeProperty = P<DetailScheduleInfo>.Register( e => e.WipResourceCode );

        /// <summary>
        /// 资源名称
        /// </summary>
        [Label( "资源名称" )]
        public static readonly Property<string> WipResourceNameProperty = P<DetailScheduleInfo>.Register( e => e.WipResourceName );

        /// <summary>
        /// 工艺定额
        /// </summary>
        [Label( "工艺定额" )]
        public static readonly Property<decimal> SamProperty = P<DetailScheduleInfo>.Register( e => e.Sam );

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label( "计划数量" )]
        public static readonly Property<decimal> PlanQtyProperty = P<DetailScheduleInfo>.Register( e => e.PlanQty );

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label( "计划开始时间" )]
        public static readonly Property<DateTime> PlanBeginTimeProperty = P<DetailScheduleInfo>.Register( e => e.PlanBeginTime );

        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label( "计划结束时间" )]
        public static readonly Property<DateTime> PlanEndTimeProperty = P<DetailScheduleInfo>.Register( e => e.PlanEndTime );

        /// <summary>
        /// 前工序计划开始时间
        /// </summary>
        [Label( "前工序计划开始时间" )]
        public static readonly Property<DateTime?> FrontProcessBeginTimeProperty = P<DetailScheduleInfo>.Register( e => e.FrontProcessBeginTime );

        /// <summary>
        /// 前工序计划结束时间
        /// </summary>
        [Label( "前工序计划结束时间" )]
        public static readonly Property<DateTime?> FrontProcessEndTimeProperty = P<DetailScheduleInfo>.Register( e => e.FrontProcessEndTime );

        /// <summary>
        /// 后工序计划开始时间
        /// </summary>
        [Label( "后工序计划开始时间" )]
        public static readonly Property<DateTime?> BehindProcessBeginTimeProperty = P<DetailScheduleInfo>.Register( e => e.BehindProcessBeginTime );

        /// <summary>
        /// 后工序计划结束时间
        /// </summary>
        [Label( "后工序计划结束时间" )]
        public static readonly Property<DateTime?> BehindProcessEndTimeProperty = P<DetailScheduleInfo>.Register( e => e.BehindProcessEndTime );

        /// <summary>
        /// 制程工艺单
        /// </summary>
        public string ProcessTechOrder
        {
            // Holds the process tech order as a string; no numeric order Id property is declared
            // on this type.
            get { return GetProperty( ProcessTechOrderProperty ); }
            set { SetProperty( ProcessTechOrderProperty, value ); }
        }

        /// <summary>
        /// 计划单号
        /// </summary>
        public string PlanNo
        {
            // The plan number is a separate string from ProcessTechOrder, and nothing in this type
            // ties the two together.
            get { return GetProperty( PlanNoProperty ); }
            set { SetProperty( PlanNoProperty, value ); }
        }

        /// <summary>
        /// 资源编号
        /// </summary>
        public string WipResourceCode
        {
            // Resource code and name are separate strings. DetailProductProcess carries only the
            // name, so WipResourceName is the only resource column the two types share.
            get { return GetProperty( WipResourceCodeProperty ); }
            set { SetProperty( WipResourceCodeProperty, value ); }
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
        /// 工艺定额
        /// </summary>
        public decimal Sam
        {
            // Decimal process quota, the same type as Sam in DetailProductProcess.
            get { return GetProperty( SamProperty ); }
            set { SetProperty( SamProperty, value ); }
        }

        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal PlanQty
        {
            // Planned quantity as a decimal, kept apart from the Qty column of
            // DetailProductProcess.
            get { return GetProperty( PlanQtyProperty ); }
            set { SetProperty( PlanQtyProperty, value ); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime PlanBeginTime
        {
            // PlanBeginTime and PlanEndTime are non-nullable, so they always hold some DateTime
            // value. The setters do not compare begin with end.
            get { return GetProperty( PlanBeginTimeProperty ); }
            set { SetProperty( PlanBeginTimeProperty, value ); }
        }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime PlanEndTime
        {
            get { return GetProperty( PlanEndTimeProperty ); }
            set { SetProperty( PlanEndTimeProperty, value ); }
        }

        /// <summary>
        /// 前工序计划开始时间
        /// </summary>
        public DateTime? FrontProcessBeginTime
        {
            // The four preceding and following process times are DateTime?, so unlike the plan
            // times they can be left null.
            get { return GetProperty( FrontProcessBeginTimeProperty ); }
            set { SetProperty( FrontProcessBeginTimeProperty, value ); }
        }

        /// <summary>
        /// 前工序计划结束时间
        /// </summary>
        public DateTime? FrontProcessEndTime
        {
            get { return GetProperty( FrontProcessEndTimeProperty ); }
            set { SetProperty( FrontProcessEndTimeProperty, value ); }
        }

        /// <summary>
        /// 后工序计划开始时间
        /// </summary>
        public DateTime? BehindProcessBeginTime
        {
            // Null is a valid value for the following process begin and end times, so code that
            // reads them must handle the unset case.
            get { return GetProperty( BehindProcessBeginTimeProperty ); }
            set { SetProperty( BehindProcessBeginTimeProperty, value ); }
        }

        /// <summary>
        /// 后工序计划结束时间
        /// </summary>
        public DateTime? BehindProcessEndTime
        {
            // This is the last registered column; adding a column means declaring both a static
            // Property<T> registration and an accessor like this one.
            get { return GetProperty( BehindProcessEndTimeProperty ); }
            set { SetProperty( BehindProcessEndTimeProperty, value ); }
        }
        #endregion 基本属性
    }
}
