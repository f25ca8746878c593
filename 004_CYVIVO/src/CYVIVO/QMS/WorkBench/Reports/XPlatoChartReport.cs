/*
 * Holds one chart data point: a description, an inspection date, a quantity, and its year, month
 * and week, each kept in a backing field. Each setter stores the value and raises
 * OnPropertyChanged with the property name, even when the value did not change, so bound views are
 * notified on every assignment.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.WorkBench.Reports
{
    public class XPlatoChartReport  : ObservableObject
    {
        private string _descName;
        public string DescName
        {
            get { return _descName; }
            set
            {
                _descName = value;
                // The name string must match the property name exactly, or listeners that match on
                // the name will miss the change.
                OnPropertyChanged("DescName");
             
            }
        }

        private DateTime _inspectionDate;
        public DateTime InspectionDate
        {
            get { return _inspectionDate; }
            set
            {
                _inspectionDate = value;
                OnPropertyChanged("InspectionDate");
            }
        }

        private int _qty;
        public int Qty
        {
            get { return _qty; }
            set
            {
                _qty = value;
                OnPropertyChanged("Qty");
              
            }
        }

        private int _year;
        public int Year
        {
            get { return _year; }
            set
            {
                _year = value;
                OnPropertyChanged("Year");
            }
        }

        private int _month;
        public int Month
        {
            get { return _month; }
            set
            {
                _month = value;
                OnPropertyChanged("Month");
            }
        }

        private int _week;
        public int Week
        {
            get { return _week; }
            set
            {
                _week = value;
                OnPropertyChanged("Week");
            }
        }
    }
}
