/*
 * Draws the same supplier offline-rate bars inside a XAML Grid with a named diagram, building the
 * chart in code instead of through overrides. On Loaded it creates the X axis, the hidden Y axis
 * and the series, attaching each to the diagram. Only then does it call GetDatas, which needs the
 * series field and the diagram's Y axis. GetDatas normalizes names, computes rates, keeps the five
 * highest, scales the bar width to the point count and fixes the Y range.
 */
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;

using CYVIVO.Services;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{
	/// <summary>
	/// ItemOfflineSupplierRate2.xaml 的交互逻辑
	/// </summary>
	public partial class ItemOfflineSupplierRate2 : Grid
	{
		BarSideBySideSeries2D series;

		public ItemOfflineSupplierRate2()
		{
			// InitializeComponent creates diagram from the XAML, so it must run before diagram is
			// touched.
			InitializeComponent();
			diagram.Rotated = true;
		}

		private void Grid_Loaded(object sender, RoutedEventArgs e)
		{
			// The order matters: GetDatas writes to the series and to diagram.AxisY, and these
			// three calls are what create them.
			CreateAxisx();
			CreateAxisY();
			CreateSeries();
			GetDatas();
		}


		void GetDatas()
		{
			var datas = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkBench.Common.RateReportController>().GetSupplierItemOfflineRate();
			datas.ForEach(s =>
			{
				if (string.IsNullOrWhiteSpace(s.Supplier.ShortName))
					s.Supplier.ShortName = s.Supplier.Name;
				if (s.Supplier.ShortName.Length > 4)
					s.Supplier.ShortName = s.Supplier.ShortName.Substring(0, 4);
				// A zero total gives 0; otherwise, e.g., Qty 1 and Total 8 give 12.5.
				s.Rate = Math.Round(s.Total.Value == 0 ? 0 : (s.Qty.Value * 1.0 / s.Total.Value * 100), 1);
			});
			datas = datas.OrderBy(s => s.Rate).ToList();

			var seriesPoints = datas.Select(d => new SeriesPoint()
			{
				Argument = d.Supplier.ShortName,
				Value = d.Rate.Value
			}).ToList();

			// The list is sorted ascending, so the last five points are the highest rates.
			if (seriesPoints.Count > 5)
				seriesPoints = seriesPoints.Skip(seriesPoints.Count - 5).ToList();

			series.Points.Clear();
			series.Points.AddRange(seriesPoints);
			if(datas.Count >0 )
            {
				// Bar width grows with the number of bars: five points give 0.5 and two give 0.2.
				series.BarWidth = seriesPoints.Count * 1.0 / 10;

                // Bounds come from every supplier's rate, not only the five drawn, and are not
                // rounded. For example, rates 2 and 12 give 1..13.1.
                double min = datas.Min(p => p.Rate).Value;
                double max = datas.Max(p => p.Rate).Value;

                min -= (max - min) * 0.1;
                max += (max - min) * 0.1;
                // Equal values start the bars from zero so the range keeps a height.
                if (min >= max)
                {
                    min = 0;
                    max = Math.Max(max, 1);
                }

                diagram.AxisY.VisualRange = new Range()
                {
                    MaxValue = max,
                    MinValue = min
                };
                diagram.AxisY.WholeRange = new Range()
                {
                    MaxValue = max,
                    MinValue = min
                };
            }
		}

		private void CreateSeries()
		{
			BorderlessSimpleBar2DModel model = new BorderlessSimpleBar2DModel();
			var temps = new Common.temps();

			series = new BarSideBySideSeries2D
			{
				BarWidth = 0.5,
				LabelsVisibility = true,
				Model = model,
				Label = new SeriesLabel()
				{
					TextPattern = "{V}%",
					ElementTemplate = temps.seriesLabel.ElementTemplate,
					ConnectorVisible = false
				}
			};
			// The template's model replaces the one set in the initializer.
			series.Model = temps.barSideBySideSeries2D.Model;
			series.Label.SetValue(BarSideBySideSeries2D.LabelPositionProperty, Bar2DLabelPosition.Outside);

			// Adding the series to the diagram is what puts it on screen; nothing returns it.
			diagram.Series.Add(series);
		}
		private void CreateAxisx()
		{
			AxisX2D axisX = new AxisX2D()
			{
				Label = new AxisLabel
				{
					Visible = true,
					Padding = new Thickness(0, 0, 0, 0)
				},
				QualitativeScaleOptions = new QualitativeScaleOptions
				{
					AutoGrid = false
				},
			};
			// On overlap, labels may rotate or stagger but are never hidden.
			axisX.Label.SetValue(Axis2D.ResolveOverlappingOptionsProperty, new AxisLabelResolveOverlappingOptions
			{
				AllowHide = false,
				AllowRotate = true,
				AllowStagger = true,
				MinIndent = 0
			});

			diagram.AxisX = axisX;
		}
		private void CreateAxisY()
		{
			AxisY2D axisY = new AxisY2D
			{
				Label = new AxisLabel()
				{
					TextPattern = "{V}%"
				}
			};
			// The axis is attached first and then hidden along with its grid lines. Its range is
			// set later in GetDatas.
			diagram.AxisY = axisY;
			axisY.GridLinesMinorVisible = false;
			axisY.Visible = false;
			axisY.GridLinesVisible = false;
			axisY.Interlaced = false;
		}
	}
}
