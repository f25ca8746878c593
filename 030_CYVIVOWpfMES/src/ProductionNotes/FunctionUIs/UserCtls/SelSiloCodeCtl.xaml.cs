/*
 * Shows every SiloCode member in lbCiloCode and holds one SiloCode as a bindable dependency
 * property.
 */
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.EMS.ScadaDataCollects;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// 选择仓号
    /// </summary>
    public partial class SelSiloCodeCtl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so it starts at SiloCode's default value and has no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(SiloCode), typeof(SelSiloCodeCtl));

        public SelSiloCodeCtl()
        {
            InitializeComponent();
            // Set after InitializeComponent, which creates lbCiloCode.
            lbCiloCode.ItemsSource = Enum.GetValues(typeof(SiloCode)).Cast<SiloCode>();
        }

        public SiloCode Value
        {
            get { return (SiloCode)GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
            }
        }
    }
}
