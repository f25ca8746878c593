/*
 * Describes the delivery appointment for an ASN: driver and vehicle, warehouse and delivery
 * contacts, appointment and confirmation dates, who made and who confirmed it, the yard zone and
 * the dock. Every field is an independent auto-property.
 */
using System;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.ZalreFen.Datas
{
    public class AsnScheduleInfo
    {
        public double Id { get; set; }

        public double? AddressTypeId { get; set; }

        public string Driver { get; set; }

        public string Phone { get; set; }

        public string CarNo { get; set; }

        public string Platform { get; set; }

        public string SerialNumber { get; set; }

        public string WhDeliveryAddress { get; set; }

        public string WhCompany { get; set; }

        public string WhContact { get; set; }

        public string WhContactNumber { get; set; }

        public string DeliveryCompany { get; set; }

        public string DeliveryBy { get; set; }

        public string ContactNumber { get; set; }

        /// <summary>
        /// AppointmentDate, AppointDate, AppointStartDate and AppointEndDate are separate nullable
        /// values. Nothing here checks that they agree or that the start comes before the end.
        /// </summary>
        public DateTime? AppointmentDate { get; set; }

        public string CancelReason { get; set; }

        public DateTime? ComfirmDate { get; set; }

        public double? AppointmentsId { get; set; }

        public string AppointmentsCode { get; set; }

        public string AppointmentsName { get; set; }

        public double? ComfirmById { get; set; }

        public string ComfirmByCode { get; set; }

        public string ComfirmByName { get; set; }

        /// <summary>
        /// AppointConfirmResult is nullable, so null means no confirmation result yet, which is
        /// distinct from every enum value.
        /// </summary>
        public AppointConfirmResult? AppointConfirmResult { get; set; }

        public double? YardZoneId { get; set; }

        public string YardZoneCode { get; set; }

        public string YardZoneName { get; set; }

        public string IDNumber { get; set; }

        public DateTime? AppointDate { get; set; }

        /// <summary>
        /// UseHours is a nullable double with no range check or unit conversion in this class.
        /// </summary>
        public double? UseHours { get; set; }

        public string AppointDock { get; set; }

        public DateTime? AppointStartDate { get; set; }
        public DateTime? AppointEndDate { get; set; }
    }
}
