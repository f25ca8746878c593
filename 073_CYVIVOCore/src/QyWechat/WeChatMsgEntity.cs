/*
 * Defines the stored record of one WeChat message: the employee it was for, its text, whether it
 * was pushed, how the send went, any failure text and the source bill number. The config maps it
 * to the ZENNOTIA_WECHATMSG table and widens four text columns to 3000. It also turns off data
 * sync and enables phantoms.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;

namespace CYVIVO.Core.QyWechat 
{
	/// <summary>
	///微信消息
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("微信消息")]
    [CriteriaQuery]
    public class WeChatMsg : DataEntity
	{
		#region Properties
		
		/// <summary>
		///推送状态
		/// </summary>
		[Label("推送状态")]
		public static readonly Property<WeChatState> StateProperty = P<WeChatMsg>.Register(e => e.State);
		
		/// <summary>
		/// The controller sets State and SendState together: Pushed with Success, and NotPushed
		/// with Normal. On failure only SendState changes, to Fail.
		/// </summary>
		public WeChatState State
		{
			get
			{
				return this.GetProperty(StateProperty);
			}
			set
			{
				this.SetProperty(StateProperty, value);
			}
		}
		
		/// <summary>
		///员工编码
		/// </summary>
		[Label("员工编码")]
		public static readonly Property<string> EmpCodeProperty = P<WeChatMsg>.Register(e => e.EmpCode);
		
		public string EmpCode
		{
			get
			{
				return this.GetProperty(EmpCodeProperty);
			}
			set
			{
				this.SetProperty(EmpCodeProperty, value);
			}
		}
		
		///<summary>
		///员工姓名
		///</summary>
		[Label("员工姓名")]
		public static readonly Property<string> EmpNameProperty = P<WeChatMsg>.Register(e => e.EmpName);
		
		public string EmpName
		{
			get
			{
				return this.GetProperty(EmpNameProperty);
			}
			set
			{
				this.SetProperty(EmpNameProperty, value);
			}
		}
		
		///<summary>
		///消息内容
		///</summary>
		[Label("消息内容")]
		public static readonly Property<string> MessageProperty = P<WeChatMsg>.Register(e => e.Message);
		
	
		public string Message
		{
			get
			{
				return this.GetProperty(MessageProperty);
			}
			set
			{
				this.SetProperty(MessageProperty, value);
			}
		}
		
		///<summary>
		///消息回应
		///</summary>
		[Label("消息回应")]
		public static readonly Property<SendState> SendStateProperty = P<WeChatMsg>.Register(e => e.SendState);
		
	
		/// <summary>
		/// SendState records the outcome of the send attempt, kept separate from State.
		/// </summary>
		public SendState SendState
		{
			get
			{
				return this.GetProperty(SendStateProperty);
			}
			set
			{
				this.SetProperty(SendStateProperty, value);
			}
		}
		
		///<summary>
		///失败原因
		///</summary>
		[Label("失败原因")]
		public static readonly Property<string> FailMsgProperty = P<WeChatMsg>.Register(e => e.FailMsg);
		
	
		public string FailMsg
		{
			get
			{
				return this.GetProperty(FailMsgProperty);
			}
			set
			{
				this.SetProperty(FailMsgProperty, value);
			}
		}
		
		///<summary>
		///来源单号
		///</summary>
		[Label("来源单号")]
		public static readonly Property<string> AndenNoProperty = P<WeChatMsg>.Register(e => e.AndenNo);
		
	
		/// <summary>
		/// GetWeChatsByBillNo filters on this value with an exact match.
		/// </summary>
		public string AndenNo
		{
			get
			{
				return this.GetProperty(AndenNoProperty);
			}
			set
			{
				this.SetProperty(AndenNoProperty, value);
			}
		}
		
		#endregion
	}

	internal class WeChatMsgEntityConfig : EntityConfig<WeChatMsg>
	{
		protected override void ConfigMeta()
		{
			#region 表映射
			
			this.Meta.MapTable("ZENNOTIA_WECHATMSG").MapAllProperties();
			
			// Only EmpCode, EmpName, Message and FailMsg get length 3000. AndenNo has no length
			// set here.
			this.Meta.Property(WeChatMsg.EmpCodeProperty).ColumnMeta.HasLength("3000");
			this.Meta.Property(WeChatMsg.EmpNameProperty).ColumnMeta.HasLength("3000");
			this.Meta.Property(WeChatMsg.MessageProperty).ColumnMeta.HasLength("3000");
			this.Meta.Property(WeChatMsg.FailMsgProperty).ColumnMeta.HasLength("3000");
			#endregion
			
			this.Meta.DisableDataSync();
			
            this.Meta.EnablePhantoms();
		}
	}
}
