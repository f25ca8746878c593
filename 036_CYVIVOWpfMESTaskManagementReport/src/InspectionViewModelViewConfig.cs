/*
 * Lays out the inspection entry screen for a task report as a four-column detail form. The form
 * shows the work order, process and product read-only, a barcode field for scanning serial
 * numbers, a second group of serial port settings, and two child lists. The serial-number list
 * uses the SnListView group from InspectionSnViewModelViewConfig, which links the selected serial
 * row back to this record's CurrentSn.
 */
using System;
using CYVIVO;
using CYVIVO.Packages;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Editors;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	internal class InspectionViewModelViewConfig : WPFViewConfig<InspectionViewModel>
	{
		
		/// <summary>
		/// 单条记录的View
		/// </summary>
		protected override void ConfigView()
		{
			this.View.AssignAuthorize(typeof(TaskReportViewModel));
		}

		/// <summary>
		/// 录入编辑界面
		/// </summary>
		protected override void ConfigDetailsView()
		{
			this.View.AssignAuthorize(typeof(TaskReportViewModel));
			this.View.HasDetailColumnsCount(4);
			// Clearing first leaves the form without default buttons, because no commands are
			// added back afterwards.
			this.View.ClearCommands();//清楚掉已经设置的默认按钮
			
                
			// An empty group name puts the order, product and barcode fields in an unnamed leading
			// group.
			using (this.View.DeclareGroup(String.Empty))
			{
				this.View.Property(p => p.WorkOrder.No).ShowInDetail(null, 1).Readonly().HasLabel("工单号");
                this.View.Property(p => p.Process.Name).ShowInDetail(null, 1).Readonly().HasLabel("当前工序");
                this.View.Property(p => p.Item.Code).ShowInDetail(null, 1).Readonly().HasLabel("当前产品编号");
                this.View.Property(p => p.Item.Name).ShowInDetail(null, 1).Readonly().HasLabel("当前产品名称");
				// The arguments 0 and 3, instead of null and 1 as on the other fields, give the
				// barcode field its own, wider placement on the four-column form.
				this.View.Property(p => p.Barcode).UseBarcodeEditor(null).ShowInDetail(0, 3).HasLabel("请扫描序列号");
				this.View.Property(p => p.NotCheckSn).ShowInDetail(null, 1).HasLabel("非序列号检验");
            }

			using (this.View.DeclareGroup("串口参数配置",true))
			{
				this.View.Property(p => p.SerialPortName).ShowInDetail(null, 1).HasLabel("串口号");
				this.View.Property(p => p.SerialBaudRate).ShowInDetail(null, 1).HasLabel("波特率");
				this.View.Property(p => p.SerialDataBits).ShowInDetail(null, 1).HasLabel("数据位");
				// The instrument connection state uses its own editor and cannot be edited, unlike
				// the port settings around it.
				this.View.Property(p => p.DeviceLinkState).UseDeviceLinkStateEditor().ShowInDetail(null, 1).Readonly().HasLabel("仪器连接");
				this.View.Property(p => p.SerialParity).ShowInDetail(null, 1).HasLabel("校验位");
				this.View.Property(p => p.SerialStopBits).ShowInDetail(null, 1).HasLabel("停止位");
				this.View.Property(p => p.SerialHandshake).ShowInDetail(null, 1).HasLabel("流控");
			}

			this.View.ChildrenProperty(p => p.InspectionSnViewModelList).UseViewGroup(nameof(InspectionSnViewModelViewConfig.SnListView)).Show(ChildShowInWhere.InList);
			// This list holds the item order records configured in
			// InspectionItemOrderViewModelViewConfig.
			this.View.ChildrenProperty(p => p.ItemOrderList).HasLabel("数据项顺序配置").Show(ChildShowInWhere.InList);

		}
	}
}
