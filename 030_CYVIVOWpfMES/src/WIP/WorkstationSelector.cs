/*
 * Lets the user pick the line resource, process and station for a workstation through a modal
 * selector, and checks the choice before accepting it. SelectOperation loads the resources and
 * processes for the signed-in identity, preselects the workstation's current values and shows the
 * dialog. The window's Closing handler checks a confirmed choice and cancels the close with a
 * combined message if any check fails. Only a confirmed result is copied back to the workstation.
 * The device check compares the station's bound MAC addresses, passed through NormalizeMacAddress,
 * with the local address from GetMacAddress.
 */
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using Workstation = CYVIVO.Wpf.MES.WIP.Workstation;

namespace CYVIVO.Wpf.MES.WIP
{
    /// <summary>
    /// 工位选择器
    /// </summary>
    public static class WorkstationSelector
    {
        /// <summary>
        /// 选择工位
        /// </summary>
        /// <param name="workstation"></param>
        public static void SelectOperation(Workstation workstation)
        {
            double identityId = AppRuntime.IdentityId;
            var wipResources = AppRuntime.Service.Resolve<WipResourceController>().GetWipResources(identityId);
            //获取当前登录人的工序权限
            var processs = AppRuntime.Service.Resolve<ProcessController>().GetProcesssByUserId(identityId, null, workstation.ProcessTypes, workstation.BarcodeTypes);

            var editor = WorkCellSelectorControlFactory.CreateControl();

            editor.WipResourceList.AddRange(wipResources);
            editor.ProcessList.AddRange(processs);

            // Each preselection applies only when the saved id is found in the loaded list.
            // Otherwise the control keeps its own default.
            if (workstation.ResourceId.HasValue)
            {
                var resource = editor.WipResourceList.FirstOrDefault(x => x.Id == workstation.ResourceId.Value);
                if (resource != null)
                {
                    editor.SelectedWipResource = resource;
                }
            }

            if (workstation.ProcessId.HasValue)
            {
                var process = editor.ProcessList.FirstOrDefault(x => x.Id == workstation.ProcessId.Value);
                if (process != null)
                {
                    editor.SelectedProcess = process;
                }
            }

            // StationList is not filled in this method, so this lookup uses whatever the control
            // holds once resource and process have been set above.
            if (workstation.StationId.HasValue)
            {
                var station = editor.StationList.FirstOrDefault(x => x.Id == workstation.StationId.Value);
                if (station != null)
                {
                    editor.SelectedStation = station;
                }
            }

            // A new GUID gives each dialog its own key. The window's commands are cleared, and the
            // code after this call reads editor.Result once the dialog call returns.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), editor, w =>
            {
                w.Title = "切换工作单元".L10N();
                w.Height = 500;
                w.Width = 750;
                w.MinHeight = 350;
                w.MinWidth = 400;
                w.Commands.Clear();

                w.Closing += (sender, e) =>
                {
                    // Checks run only for Confirm. Any other result lets the window close with no
                    // checks.
                    if (editor.Result == WorkCellSelectorControlAction.Confirm)
                    {
                        // isResult becomes true when any check fails. All failure messages build
                        // up, so the user sees every problem at once.
                        bool isResult = false;
                        var sb = new System.Text.StringBuilder();
                        
                        if (editor.SelectedWipResource == null)
                        {
                            isResult = true;
                            sb.Append("产线不能为空;".L10N());
                        }

                        if (editor.SelectedProcess == null)
                        {
                            isResult = true;
                            sb.Append("工序不能为空;".L10N());
                        }

                        if (editor.SelectedStation == null)
                        {
                            isResult = true;
                            sb.Append("工位不能为空;".L10N());
                        }


                        //员工技能验证
                        if (editor.SelectedProcess != null && workstation.EmployeeId.HasValue && !AppRuntime.Service.Resolve<ProcessController>().IsEmpHasProcessSkill(editor.SelectedProcess.Id, workstation.EmployeeId.Value))
                        {
                            isResult = true;
                            sb.Append("员工[{0}]不具有工序[{1}]所要求的技能；".L10nFormat(workstation.Employee.Name, editor.SelectedProcess.Name));
                        }
                        // Stations with no bound devices accept any machine. Otherwise the local
                        // address must equal one of the normalized bound addresses. For example, a
                        // stored 00:1a:2b:3c:4d:5e becomes 001A2B3C4D5E, the form
                        // PhysicalAddress.ToString() gives.
                        if (editor.SelectedStation != null && editor.SelectedStation.StationBindDeviceList.Any())
                        {
                            var macs = editor.SelectedStation.StationBindDeviceList.Select(x => NormalizeMacAddress(x.MacAddress)).ToList();

                            var binMac = GetMacAddress();
                            if (!macs.Contains(binMac))
                            {
                                isResult = true;
                                sb.Append("本设备不允许登入[{0}]工位。".L10nFormat(editor.SelectedStation.Name));
                            }
                        }

                        if (isResult)
                        {
                            // TrimEnd removes only trailing ASCII semicolons. Cancelling keeps the
                            // dialog open so the user can correct the choice.
                            ClientRuntime.MessageService.ShowMessage(sb.ToString().TrimEnd(';'));
                            e.Cancel = true;
                            return;
                        }
                    }
                };
            });

            // Cancelling leaves the workstation's resource, process and station as they were.
            if (editor.Result == WorkCellSelectorControlAction.Confirm)
            {
                workstation.Resource = editor.SelectedWipResource;
                workstation.Process = editor.SelectedProcess;
                workstation.Station = editor.SelectedStation;
            }
        }
        /// <summary>
        /// 标准化MAC地址（去除分隔符并转换为大写）
        /// </summary>
        public static string NormalizeMacAddress(string macAddress)
        {
            // Null, empty or blank input gives an empty string.
            if (string.IsNullOrWhiteSpace(macAddress))
                return string.Empty;

            // 只移除分隔符（:-空格.），保留其他字符
            string normalized = macAddress
                .Replace(":", "")
                .Replace("-", "")
                .Replace(" ", "")
                .Replace(".", "");

            // Example: "aa-bb.cc dd:ee-ff" loses its separators and becomes "AABBCCDDEEFF".
            return normalized.ToUpper();
        }
        /// <summary>
        /// 获取本机的 MAC 地址（物理地址）
        /// </summary>
        public static string GetMacAddress()
        {
            try
            {
                // 优先获取活跃的、以太网或 WLAN 的接口
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                // First choice: an interface that is up, is neither loopback nor tunnel, and whose
                // description lacks the listed words. The word match is case-sensitive, and the
                // first match in system order wins.
                NetworkInterface activeInterface = networkInterfaces.FirstOrDefault(nic =>
                    nic.OperationalStatus == OperationalStatus.Up &&
                    nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                    !nic.Description.Contains("Virtual") &&
                    !nic.Description.Contains("VMware") &&
                    !nic.Description.Contains("VirtualBox"));
                if (activeInterface != null)
                {
                    return activeInterface.GetPhysicalAddress().ToString();
                }

                // 如果没有找到特定条件的接口，则获取第一个非环回接口的MAC
                NetworkInterface anyInterface = networkInterfaces.FirstOrDefault(nic =>
                    nic.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                // The fallback ignores operational status and takes the first non-loopback
                // interface. If there is none, the fixed string below is returned.
                string physicalAddress = anyInterface?.GetPhysicalAddress().ToString();
                if (physicalAddress == null)
                {
                    physicalAddress = "00-00-00-00-00-00";
                }
                return physicalAddress;
            }
            catch (Exception)
            {
                // Any failure while listing interfaces returns the same fixed string as the case
                // with no interface.
                return "00-00-00-00-00-00"; // 返回默认值表示无法获取
            }
        }
    }
}
