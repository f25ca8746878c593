/*
 * Builds rows for an inbound dashboard: the inbound lines due for delivery at one warehouse, and
 * the lines that have stayed too long in receiving, inspection or putaway. Both controller methods
 * query AsnDetail joined to Asn. For each detail they load its Item and Asn by id through RF, copy
 * codes, names and the expected quantity into a row object, and choose the Customer text from the
 * Asn's supplier, customer or enterprise according to its order type. The two row classes only
 * hold values: each setter stores its value and then raises a change notification, so a bound view
 * refreshes whenever a field is assigned.
 */
using CYVIVO.Core.Warehouses;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Statistics.DashBoards.InStorages
{
    /// <summary>
    /// 入库当日订单数据
    /// </summary>
    public class TodayOrderDataInfo : ObservableObject
    {
        /// <summary>
        /// Every property in this class follows the same pattern: store the value, then call
        /// OnPropertyChanged with the property name as a string literal. If a property is renamed,
        /// its literal must be renamed with it, or listeners will receive a name that no longer
        /// exists.
        /// </summary>
        private string _lineNo;
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            get
            {
                return _lineNo;
            }

            set
            {
                _lineNo = value;
                this.OnPropertyChanged("LineNo");
            }
        }

        private string _asnNo;
        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo
        {
            get
            {
                return _asnNo;
            }

            set
            {
                _asnNo = value;
                this.OnPropertyChanged("AsnNo");
            }
        }

        private string _itemCode;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get
            {
                return _itemCode;
            }

            set
            {
                _itemCode = value;
                this.OnPropertyChanged("ItemCode");
            }
        }

        private string _itemName;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get
            {
                return _itemName;
            }

            set
            {
                _itemName = value;
                this.OnPropertyChanged("ItemName");
            }
        }

        /// <summary>
        /// This is the detail's ExpectQty, the quantity expected on the line, not a received
        /// amount.
        /// </summary>
        private decimal _qty;
        /// <summary>
        /// 预计数量
        /// </summary>
        public decimal Qty
        {
            get
            {
                return _qty;
            }

            set
            {
                _qty = value;
                this.OnPropertyChanged("Qty");
            }
        }

        private string _orderState;
        /// <summary>
        /// 单据状态
        /// </summary>
        public string OrderState
        {
            get
            {
                return _orderState;
            }

            set
            {
                _orderState = value;
                this.OnPropertyChanged("OrderState");
            }
        }

        /// <summary>
        /// Times are kept as preformatted text: GetTodayOrderDataInfo writes them as "HH:mm", or as
        /// an empty string when there is no value.
        /// </summary>
        private string _appointTime;
        /// <summary>
        /// 预约时间
        /// </summary>
        public string AppointTime
        {
            get
            {
                return _appointTime;
            }

            set
            {
                _appointTime = value;
                this.OnPropertyChanged("AppointTime");
            }
        }

        private string _arriveTime;
        /// <summary>
        /// 到货时间
        /// </summary>
        public string ArriveTime
        {
            get
            {
                return _arriveTime;
            }

            set
            {
                _arriveTime = value;
                this.OnPropertyChanged("ArriveTime");
            }
        }

        private string _appointmentPlatform;
        /// <summary>
        /// 预约月台
        /// </summary>
        public string AppointmentPlatform
        {
            get
            {
                return _appointmentPlatform;
            }

            set
            {
                _appointmentPlatform = value;
                this.OnPropertyChanged("AppointmentPlatform");
            }
        }

        /// <summary>
        /// Filled only for the order types GetTodayOrderDataInfo maps, and left null for every
        /// other type.
        /// </summary>
        private string _customer;
        /// <summary>
        /// 客户
        /// </summary>
        public string Customer
        {
            get
            {
                return _customer;
            }

            set
            {
                _customer = value;
                this.OnPropertyChanged("Customer");
            }
        }

        private string _contacts;
        /// <summary>
        /// 联系人
        /// </summary>
        public string Contacts
        {
            get
            {
                return _contacts;
            }

            set
            {
                _contacts = value;
                this.OnPropertyChanged("Contacts");
            }
        }

        private string _contactNumber;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactNumber
        {
            get
            {
                return _contactNumber;
            }

            set
            {
                _contactNumber = value;
                this.OnPropertyChanged("ContactNumber");
            }
        }
    }
    /// <summary>
    /// 超时订单
    /// </summary>
    public class TimeOutOrderDataInfo : ObservableObject
    {
        /// <summary>
        /// Uses the same store-then-notify pattern as TodayOrderDataInfo;
        /// GetTodayTimeOutOrderDataInfo fills the rows.
        /// </summary>
        private string _lineNo;
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            get
            {
                return _lineNo;
            }

            set
            {
                _lineNo = value;
                this.OnPropertyChanged("LineNo");
            }
        }

        private string _customer;
        /// <summary>
        /// 客户
        /// </summary>
        public string Customer
        {
            get
            {
                return _customer;
            }

            set
            {
                _customer = value;
                this.OnPropertyChanged("Customer");
            }
        }

        private string _asnNo;
        /// <summary>
        /// 入库通知单
        /// </summary>
        public string AsnNo
        {
            get
            {
                return _asnNo;
            }

            set
            {
                _asnNo = value;
                this.OnPropertyChanged("AsnNo");
            }
        }
        private string _itemCode;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get
            {
                return _itemCode;
            }

            set
            {
                _itemCode = value;
                this.OnPropertyChanged("ItemCode");
            }
        }

        private string _itemName;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get
            {
                return _itemName;
            }

            set
            {
                _itemName = value;
                this.OnPropertyChanged("ItemName");
            }
        }

        private decimal _qty;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get
            {
                return _qty;
            }

            set
            {
                _qty = value;
                this.OnPropertyChanged("Qty");
            }
        }

        /// <summary>
        /// Holds the localized label of the stage that ran over time: reporting, inspection or
        /// putaway.
        /// </summary>
        private string _overtimeType;
        /// <summary>
        /// 超时类型
        /// </summary>
        public string OvertimeType
        {
            get
            {
                return _overtimeType;
            }

            set
            {
                _overtimeType = value;
                this.OnPropertyChanged("OvertimeType");
            }
        }
        /// <summary>
        /// Whole elapsed minutes as text, truncated rather than rounded: 95.7 minutes becomes "95".
        /// </summary>
        private string _overTime;
        /// <summary>
        /// 超时时长(单位：分钟)
        /// </summary>
        public string OverTime
        {
            get
            {
                return _overTime;
            }

            set
            {
                _overTime = value;
                this.OnPropertyChanged("OverTime");
            }
        }

        private string _responsible;
        /// <summary>
        /// 责任人
        /// </summary>
        public string Responsible
        {
            get
            {
                return _responsible;
            }

            set
            {
                _responsible = value;
                this.OnPropertyChanged("Responsible");
            }
        }
    }

    /// <summary>
    /// 入库控制测控
    /// </summary>
    public class InStorageController : DomainController
    {
        /// <summary>
        /// 入库当日订单数据信息
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="currentDay">预计到货当天(默认获取当前服务器时间)</param>
        /// <returns></returns>
        public virtual List<TodayOrderDataInfo> GetTodayOrderDataInfo(double warehouseId, DateTime currentDay)
        {
            // Returns one row per matching AsnDetail, numbered in the order the query yields them;
            // with no matches the method returns an empty list, not null.
            var todayOrderDataInfos = new List<TodayOrderDataInfo>();
            // These eager-load options ask for the view properties to be loaded together with each
            // detail.
            var qryOpts = new EagerLoadOptions().LoadWithViewProperty();

            //获取除已取消状态下的asnDetail信息
            var asnDetailList = this.Query<AsnDetail>()
                .Join<Asn>((x,y)=>x.AsnId==y.Id && y.DeliveryDate>=currentDay && y.DeliveryDate<(currentDay.AddDays(1))&&y.WarehouseId== warehouseId).ToList(null, qryOpts);
            // The join keeps Asn rows of the given warehouse whose DeliveryDate lies in
            // [currentDay, currentDay + 1 day). With currentDay at midnight this is exactly that
            // calendar day; a currentDay of 08:30 would instead run until 08:30 the next day.
            int i = 0;
            asnDetailList.ForEach(p =>
            {
                // Item and Asn are fetched by id for each detail, so N details cost 2N GetById
                // calls on top of the query.
                var item = RF.GetById<Items.Item>(p.ItemId);
                var asn = RF.GetById<Asn>(p.AsnId);
                // Only the first schedule is used. With no schedule, AppointTime is empty and
                // Contacts and ContactNumber stay null.
                var scheduel = asn.AsnScheduleList.FirstOrDefault();

                // LineNo is pre-incremented, so the first row is "1". ArriveTime comes from the
                // detail's CollectDate, not from the Asn, and OrderState is the label of the
                // detail's AsnState.
                TodayOrderDataInfo todayOrderDataInfo = new TodayOrderDataInfo()
                {
                    LineNo=(++i).ToString(),
                    AsnNo=asn.No,
                    ItemCode=item.Code,
                    ItemName=item.Name,
                    Qty=p.ExpectQty,
                    OrderState= p.AsnState.ToLabel(),
                    AppointTime=scheduel != null && scheduel.AppointmentDate.HasValue ? scheduel.AppointmentDate.Value.ToString("HH:mm") : string.Empty,
                    ArriveTime= p.CollectDate.HasValue? p.CollectDate.Value.ToString("HH:mm"):string.Empty,
                    Contacts=scheduel?.DeliveryBy,//联系人(送货人)
                    ContactNumber=scheduel?.ContactNumber
                };
				
				// Customer depends on the order type. 采购入库 and 来料加工入库单 take the Supplier name,
				// 销售退货入库 takes the Customer name, and the four types tested next take the
				// Enterprise name. Any other type leaves Customer null, and so does a null related
				// entity, because of the ?. operator.
				if (asn.OrderType == Core.Enums.OrderType.采购入库 || asn.OrderType == Core.Enums.OrderType.来料加工入库单)
					todayOrderDataInfo.Customer = asn.Supplier?.Name;

				if (asn.OrderType == Core.Enums.OrderType.销售退货入库)
					todayOrderDataInfo.Customer = asn.Customer?.Name;

				if (asn.OrderType == Core.Enums.OrderType.盘盈入库
					|| asn.OrderType == Core.Enums.OrderType.报关入库
					|| asn.OrderType == Core.Enums.OrderType.其他入库
					|| asn.OrderType == Core.Enums.OrderType.调拨入库)
					todayOrderDataInfo.Customer = asn.Enterprise?.Name;


				// Rows are appended in query order, so LineNo follows list position.
				todayOrderDataInfos.Add(todayOrderDataInfo);
            });
            return todayOrderDataInfos;
        }

        /// <summary>
        /// 获取超时订单
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="currentDay"></param>
        /// <param name="iTimeOut">报检超时时限</param>
        /// <param name="qTimeOut">质检超时时限</param>
        /// <param name="gTimeout">上架超时限</param>
        /// <returns></returns>
        public virtual List<TimeOutOrderDataInfo> GetTodayTimeOutOrderDataInfo(double warehouseId, DateTime currentDay, int iTimeOut, int qTimeOut,int gTimeout)
        {
            // Collects up to three groups of overdue details, and a group is queried only when its
            // limit is positive. A limit of 0 or less leaves that group as the empty list created
            // here, so it adds no rows.
            List<TimeOutOrderDataInfo> timeOutOrderDataInfos = new List<TimeOutOrderDataInfo>();
            EntityList<AsnDetail> warehousingReportingOvertimes = new EntityList<AsnDetail>();
            EntityList<AsnDetail> QualityInspectionOvertimes = new EntityList<AsnDetail>();
            EntityList<AsnDetail> PutawayOvertimes = new EntityList<AsnDetail>();
            // Join is called only for a positive warehouseId, using the same delivery window as
            // GetTodayOrderDataInfo.
            var asnDetailList = this.Query<AsnDetail>();
            if (warehouseId>0) asnDetailList.Join<Asn>((x, y) =>x.AsnId==y.Id&& y.DeliveryDate >= currentDay && y.DeliveryDate < (currentDay.AddDays(1))&&y.WarehouseId==warehouseId);
            //报检超时 begin
            var currentHostTime=AppRuntime.Service.Resolve<HostController>().GetHostTime();
            // A detail is reporting-overdue when it is 收货中 and its CollectDate is at or before the
            // host time minus iTimeOut minutes. For example, with iTimeOut 30 and a host time of
            // 10:00, lines collected at 09:30 or earlier match. Inspection (质检中, qTimeOut) and
            // putaway (补货中, gTimeout) apply the same rule to UpdateDate. All three cutoffs use the
            // single host time read above.
            if (iTimeOut>0) warehousingReportingOvertimes = asnDetailList.Where(p => p.AsnState ==  AsnState.收货中 && p.CollectDate<=currentHostTime.AddMinutes(-iTimeOut)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            //报检超时 end

            //质检超时 begin
            if (qTimeOut>0) QualityInspectionOvertimes = asnDetailList.Where(p => p.AsnState == AsnState.质检中 && p.UpdateDate <= currentHostTime.AddMinutes(-qTimeOut)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            //质检超时 end

            //上架超时 begin
            if (gTimeout>0) PutawayOvertimes = asnDetailList.Where(p => p.AsnState == AsnState.补货中 && p.UpdateDate <= currentHostTime.AddMinutes(-gTimeout)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            //上架超时 end
            int i=0;
            // i is shared by all three loops, so LineNo keeps counting across groups: two
            // reporting rows are "1" and "2", and the first inspection row is "3".
            warehousingReportingOvertimes.ForEach(p =>
            {
                var item = RF.GetById<Items.Item>(p.ItemId);
                var asn = RF.GetById<Asn>(p.AsnId);              
                // OverTime reads the host time again for each row, so its value can exceed the
                // cutoff margin by the time spent building the rows. CollectDate.Value assumes a
                // CollectDate is present on the lines the reporting filter compared against the
                // cutoff.
                TimeOutOrderDataInfo timeOutOrderDataInfo = new TimeOutOrderDataInfo()
                {
                    LineNo=(++i).ToString(),
                    AsnNo = asn.No,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    Qty = p.ExpectQty,
                    OvertimeType = "报检超时".L10N(),
                    OverTime =((int)(AppRuntime.Service.Resolve<HostController>().GetHostTime() -p.CollectDate.Value).TotalMinutes).ToString()
                };
				// Uses the same order-type mapping for Customer as GetTodayOrderDataInfo;
				// unmatched types leave Customer null.
				if (asn.OrderType == Core.Enums.OrderType.采购入库
					|| asn.OrderType == Core.Enums.OrderType.来料加工入库单)
					timeOutOrderDataInfo.Customer = asn.Supplier?.Name;

				if (asn.OrderType == Core.Enums.OrderType.销售退货入库)
					timeOutOrderDataInfo.Customer = asn.Customer?.Name;

				if (asn.OrderType == Core.Enums.OrderType.盘盈入库
					|| asn.OrderType == Core.Enums.OrderType.报关入库
					|| asn.OrderType == Core.Enums.OrderType.其他入库
					|| asn.OrderType == Core.Enums.OrderType.调拨入库)
					timeOutOrderDataInfo.Customer = asn.Enterprise?.Name;


				// Contains compares with the row type's equality, and the row is appended only
				// when no equal row is already in the list.
				if (!timeOutOrderDataInfos.Contains(timeOutOrderDataInfo))
                {
                    timeOutOrderDataInfos.Add(timeOutOrderDataInfo);
                }
            });

            // Inspection rows measure elapsed time from UpdateDate. UpdateDate is subtracted
            // directly, with no .Value, so it is a non-nullable DateTime here, unlike CollectDate.
            QualityInspectionOvertimes.ForEach(p =>
            {
                var item = RF.GetById<Items.Item>(p.ItemId);
                var asn = RF.GetById<Asn>(p.AsnId);
                // OvertimeType is run through L10N, so the label shown depends on the active
                // localization.
                TimeOutOrderDataInfo timeOutOrderDataInfo = new TimeOutOrderDataInfo()
                {
                    LineNo = (++i).ToString(),
                    AsnNo = asn.No,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    Qty = p.ExpectQty,
                    OvertimeType = "质检超时".L10N(),
                    OverTime = ((int)(AppRuntime.Service.Resolve<HostController>().GetHostTime() - p.UpdateDate).TotalMinutes).ToString()
                };
				if (asn.OrderType == Core.Enums.OrderType.采购入库
					|| asn.OrderType == Core.Enums.OrderType.来料加工入库单)
					timeOutOrderDataInfo.Customer = asn.Supplier?.Name;

				if (asn.OrderType == Core.Enums.OrderType.销售退货入库)
					timeOutOrderDataInfo.Customer = asn.Customer?.Name;

				if (asn.OrderType == Core.Enums.OrderType.盘盈入库
					|| asn.OrderType == Core.Enums.OrderType.报关入库
					|| asn.OrderType == Core.Enums.OrderType.其他入库
					|| asn.OrderType == Core.Enums.OrderType.调拨入库)
					timeOutOrderDataInfo.Customer = asn.Enterprise?.Name;


				if (!timeOutOrderDataInfos.Contains(timeOutOrderDataInfo))
                {
                    timeOutOrderDataInfos.Add(timeOutOrderDataInfo);
                }
            });
            // Putaway rows are built the same way as inspection rows, labelled 上架超时 and timed from
            // UpdateDate.
            PutawayOvertimes.ForEach(p =>
            {
                var item = RF.GetById<Items.Item>(p.ItemId);
                var asn = RF.GetById<Asn>(p.AsnId);
                TimeOutOrderDataInfo timeOutOrderDataInfo = new TimeOutOrderDataInfo()
                {
                    LineNo = (++i).ToString(),
                    AsnNo = asn.No,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    Qty = p.ExpectQty,
                    OvertimeType = "上架超时".L10N(),
                    OverTime = ((int)(AppRuntime.Service.Resolve<HostController>().GetHostTime() - p.UpdateDate).TotalMinutes).ToString()
                };
				if (asn.OrderType == Core.Enums.OrderType.采购入库
					|| asn.OrderType == Core.Enums.OrderType.来料加工入库单)
					timeOutOrderDataInfo.Customer = asn.Supplier?.Name;

				if (asn.OrderType == Core.Enums.OrderType.销售退货入库)
					timeOutOrderDataInfo.Customer = asn.Customer?.Name;

				if (asn.OrderType == Core.Enums.OrderType.盘盈入库
					|| asn.OrderType == Core.Enums.OrderType.报关入库
					|| asn.OrderType == Core.Enums.OrderType.其他入库
					|| asn.OrderType == Core.Enums.OrderType.调拨入库)
					timeOutOrderDataInfo.Customer = asn.Enterprise?.Name;
				

				if (!timeOutOrderDataInfos.Contains(timeOutOrderDataInfo))
                {
                    timeOutOrderDataInfos.Add(timeOutOrderDataInfo);
                }
            });
            // Rows come out grouped by stage, in the order reporting, inspection, putaway, and are
            // not sorted by how long they are overdue.
            return timeOutOrderDataInfos;
        }
    }
}
