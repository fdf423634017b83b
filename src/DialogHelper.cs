/*
 * Opens dialogs by sending a message through the default messenger and then reading the answer
 * back from that same message object. MVVM Light delivers a Send synchronously, so the values read
 * afterwards are whatever the receiving handler set. With no receiver they keep their defaults:
 * false, Cancel or null. The device dialog is routed by the DeviceConfig token, and the reorganize
 * dialogs by message type alone.
 */
using System.Collections.Generic;
using System.Linq;
using MediaManager.Model;

namespace MediaManager
{
	public static class DialogHelper
	{
		public static bool ShowDeviceConfigDialog()
		{
			var msg = new DialogMessage();
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(msg, MessengerTokens.DeviceConfig);
			return msg.DialogResult;
		}

		public static ReorganizeCollectionMessage.DialogResult ShowGlobalReorganizeDialog()
		{
			var msg = new ReorganizeCollectionMessage();
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(msg);
			return msg.Result;
		}

		/// <summary>
		/// ruleName is copied from the message after Send, whatever Result the handler chose.
		/// </summary>
		public static ReorganizeCollectionMessage.DialogResult ShowCommandMenuReorganizeDialog(IEnumerable<MediaFile> files, out string ruleName)
		{
			var msg = new ReorganizeCollectionMessage(files);
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(msg);
			ruleName = msg.RuleName;
			return msg.Result;
		}
	}

	public class DialogMessage : GalaSoft.MvvmLight.Messaging.MessageBase
	{
		public object State { get; set; }
		public bool DialogResult { get; set; }
	}

	public class ReorganizeCollectionMessage : ManagedInterfaces.BindableObject
	{
		/// <summary>
		/// Cancel is the first member, so it is the value Result holds when no handler assigns it.
		/// </summary>
		public enum DialogResult
		{
			Cancel,
			All,
			OnlySynchronized,
			None,
			ByRule
		}

		public DialogResult Result { get; set; }

		public MediaTypes MediaType { get; }
		public List<MediaFile> Files { get; }
		public List<MediaFile> NotCompliantFiles { get; }

		private string ruleName;
		public string RuleName
		{
			get { return ruleName; }
			set { SetAndNotify(ref ruleName, value); }
		}
		
		public ReorganizeCollectionMessage()
		{
		}

		/// <summary>
		/// files is enumerated three times. MediaType is the one type all files share, or
		/// MediaTypes.All when types are mixed or the sequence is empty. For example, two songs and
		/// a video give All.
		/// </summary>
		public ReorganizeCollectionMessage(IEnumerable<MediaFile> files)
		{
			Files = files.ToList();
			NotCompliantFiles = files.Where(f => !f.IsRuleCompliant).ToList();
			var mediaTypes = files.Select(f => f.MediaType).Distinct().ToList();
			MediaType = mediaTypes.Count == 1 ? mediaTypes[0] : MediaTypes.All;
		}
	}
}
