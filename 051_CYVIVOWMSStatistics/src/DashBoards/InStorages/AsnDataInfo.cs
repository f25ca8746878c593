/*
 * Carries one set of inbound-receipt figures for a dashboard: a bill type string and decimal
 * quantities for planned, received, inspection, in-transit, inspected, qualified, unqualified and
 * shelved stock. It derives from ObservableObject, and each setter stores the value and then calls
 * OnPropertyChanged with the property's name, so bound views can refresh after an assignment.
 */
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.DashBoards.InStorages
{
    public class AsnDataInfo : ObservableObject
    {
        /// <summary>
        ///  单据类型
        /// </summary>
        private string _billType;

        public string BillType
        {
            // The setter has no equality check, so assigning the same value still raises the
            // notification. The string literal must stay identical to the property name, or
            // listeners watching BillType will not see the change.
            set { _billType = value; OnPropertyChanged("BillType"); }
            get { return _billType; }
        }

        /// <summary>
        /// 预到货总数(计划订购)
        /// </summary>
        private decimal _qty;

        public decimal Qty
        {
            set { _qty = value; OnPropertyChanged("Qty"); }
            get { return _qty; }
        }

        /// <summary>
        /// 已到货数(入库数)
        /// </summary>
        private decimal _inStorageQty;

        public decimal InStorageQty
        {
            set { _inStorageQty = value; OnPropertyChanged("InStorageQty"); }
            get { return _inStorageQty; }
        }

        /// <summary>
        /// 报检数量
        /// </summary>
        private decimal _storageType;

        /// <summary>
        /// Holds a decimal quantity, not a type code, and follows the same store-then-notify
        /// pattern as the other quantities.
        /// </summary>
        public decimal StorageType
        {
            set { _storageType = value; OnPropertyChanged("StorageType"); }
            get { return _storageType; }
        }

        /// <summary>
        /// 在途数量
        /// </summary>
        private decimal _onWayQty;

        public decimal OnWayQty
        {
            set { _onWayQty = value; OnPropertyChanged("OnWayQty"); }
            get { return _onWayQty; }
        }

        /// <summary>
        /// 待检验数量
        /// </summary>
        private decimal _collectQty;

        public decimal CollectQty
        {
            set { _collectQty = value; OnPropertyChanged("CollectQty"); }
            get { return _collectQty; }
        }

        /// <summary>
        /// 已检验数量
        /// </summary>
        private decimal _inspectionQty;

        public decimal InspectionQty
        {
            set { _inspectionQty = value; OnPropertyChanged("InspectionQty"); }
            get { return _inspectionQty; }
        }

        /// <summary>
        /// 合格数量
        /// </summary>
        private decimal _qualifiedQty;

        public decimal QualifiedQty
        {
            set { _qualifiedQty = value; OnPropertyChanged("QualifiedQty"); }
            get { return _qualifiedQty; }
        }

        /// <summary>
        /// 不合格数量
        /// </summary>
        private decimal _unQualifiedQty;

        public decimal UnQualifiedQty
        {
            set { _unQualifiedQty = value; OnPropertyChanged("UnQualifiedQty"); }
            get { return _unQualifiedQty; }
        }

        /// <summary>
        /// 已上架数
        /// </summary>
        private decimal _groundingQty;

        public decimal GroundingQty
        {
            // As in every setter here, the field is written before OnPropertyChanged is called, so
            // the getter already returns the new value when the notification goes out.
            set { _groundingQty = value; OnPropertyChanged("GroundingQty"); }
            get { return _groundingQty; }
        }

    }
}
