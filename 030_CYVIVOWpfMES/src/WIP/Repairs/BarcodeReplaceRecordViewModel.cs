/*
 * View model for one barcode replacement record. It holds the old and new SN text, a reference to
 * the Barcode entity, the replacement time and a reference to the Employee who made the change.
 * Each reference is a pair: a Double id property, and an entity property registered against that
 * id so both describe the same link. Unlike the nullable references elsewhere, these ids use
 * GetRefId and are non-nullable Double.
 */
using CYVIVO;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.FailRecords;
using CYVIVO.MES.TaskManagement;
using CYVIVO.ObjectModel;
using CYVIVO.PQC;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Util;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Controls;
using CYVIVO.Warehouses;
using System;
using CYVIVO.Services;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
    [Serializable]
    [RootEntity]
    public class BarcodeReplaceRecordViewModel : ViewModel
    {
        /// <summary>
        /// OldBarcode and NewBarcode are free strings, held separately from the Sn reference below.
        /// </summary>
        [Label("旧SN")]
        public static readonly Property<String> OldBarcodeProperty = P<BarcodeReplaceRecordViewModel>.Register(e => e.OldBarcode);
        public String OldBarcode { get { return GetProperty(OldBarcodeProperty); } set { this.SetProperty(OldBarcodeProperty, value); } }

        [Label("新SN")]
        public static readonly Property<String> NewBarcodeProperty = P<BarcodeReplaceRecordViewModel>.Register(e => e.NewBarcode);
        public String NewBarcode { get { return GetProperty(NewBarcodeProperty); } set { this.SetProperty(NewBarcodeProperty, value); } }

        /// <summary>
        /// ReferenceType.独立 is passed at registration, and the id is read with GetRefId, so it is a
        /// plain Double rather than a nullable one.
        /// </summary>
        [Label("Sn")]
        public static readonly IRefIdProperty SnIdProperty = P<BarcodeReplaceRecordViewModel>.RegisterRefId<Double>(e => e.SnId, ReferenceType.独立);
        public Double SnId { get { return GetRefId(SnIdProperty); } set { SetRefId(SnIdProperty, value); } }
        /// <summary>
        /// The Sn entity is tied to SnIdProperty, so it resolves the Barcode identified by SnId.
        /// </summary>
        public static readonly RefEntityProperty<Barcode> SnProperty = P<BarcodeReplaceRecordViewModel>.RegisterRef(e => e.Sn, SnIdProperty);
        public Barcode Sn { get { return GetRefEntity(SnProperty); } set { SetRefEntity(SnProperty, value); } }

        /// <summary>
        /// ReplaceTime is a non-nullable DateTime.
        /// </summary>
        [Label("置换时间")]
        public static readonly Property<DateTime> ReplaceTimeProperty = P<BarcodeReplaceRecordViewModel>.Register(e => e.ReplaceTime);
        public DateTime ReplaceTime { get { return GetProperty(ReplaceTimeProperty); } set { this.SetProperty(ReplaceTimeProperty, value); } }

        /// <summary>
        /// The operator reference follows the same id-plus-entity pattern as Sn, with the same
        /// ReferenceType.
        /// </summary>
        [Label("置换人")]
        public static readonly IRefIdProperty OperatorIdProperty = P<BarcodeReplaceRecordViewModel>.RegisterRefId<Double>(e => e.OperatorId, ReferenceType.独立);
        public Double OperatorId { get { return GetRefId(OperatorIdProperty); } set { SetRefId(OperatorIdProperty, value); } }
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<BarcodeReplaceRecordViewModel>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator { get { return GetRefEntity(OperatorProperty); } set { SetRefEntity(OperatorProperty, value); } }

    }

}
