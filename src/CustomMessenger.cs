/*
 * Replaces the MVVM Light default messenger with a subclass that counts sends and, in DEBUG
 * builds, logs a line every 100 sends. SetAsDefault uses reflection to write a new instance into
 * the base class's private static default-instance field, so Messenger.Default returns it from
 * then on. Register uses reflection to set the base class's private cleanup-registered flag around
 * the base call, for the reason given in the existing comment. If either private field is not
 * found, the lookup returns null, and the flag steps and SetAsDefault do nothing.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace MediaManager
{
	public class CustomMessenger : GalaSoft.MvvmLight.Messaging.Messenger
	{
		private int registerCount;
		private int sendCount;
		/// <summary>
		/// Looked up once, when the type is initialised, and shared by all instances.
		/// </summary>
		private static readonly FieldInfo _isCleanupRegisteredFI = typeof(GalaSoft.MvvmLight.Messaging.Messenger).GetField("_isCleanupRegistered", BindingFlags.Instance | BindingFlags.NonPublic);

		public CustomMessenger(string debugName = null)
		{
			this.DebugName = debugName;
		}
		
		public string DebugName { get; }

		public override void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action, bool keepTargetAlive = false)
		{
			if (_isCleanupRegisteredFI != null)
				_isCleanupRegisteredFI.SetValue(this, true); // to prevent collection modification in Register meanwhile enumeration in Cleanup
			
			base.Register(recipient, token, receiveDerivedMessagesToo, action, keepTargetAlive);
			
			if (_isCleanupRegisteredFI != null)
				_isCleanupRegisteredFI.SetValue(this, false);
		}

		public override void Send<TMessage, TTarget>(TMessage message)
		{
			base.Send<TMessage, TTarget>(message);
			// The count is taken after the base send returns, so a send whose handler throws is
			// not counted.
			IncrementSendCounterAndLog();
		}

		public override void Send<TMessage>(TMessage message)
		{
			base.Send(message);
			IncrementSendCounterAndLog();
		}
		
		public override void Send<TMessage>(TMessage message, object token)
		{
			base.Send(message, token);
			IncrementSendCounterAndLog();
		}

		/// <summary>
		/// Nothing calls this method, so registrations are not counted.
		/// </summary>
		[Conditional("DEBUG")]
		private void IncrementRegisterCounterAndLog()
		{
			registerCount++;
			// Logs at the 1000th, 2000th and later registrations.
			if (registerCount % 1000 == 0)
				LogHelper.Logger.Info($"CustomMessenger '{DebugName??GetHashCode().ToString()}': registerCount = {registerCount}");
		}

		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method are removed in builds without the
		/// DEBUG symbol, including the calls in the Send overloads, so sendCount stays 0 there.
		/// </summary>
		[Conditional("DEBUG")]
		private void IncrementSendCounterAndLog()
		{
			sendCount++;
			// Logs at sends 100, 200, 300 and so on. The hash code stands in for the name when
			// DebugName is null.
			if (sendCount % 100 == 0)
				LogHelper.Logger.Info($"CustomMessenger '{DebugName??GetHashCode().ToString()}': sendCount = {sendCount}");
		}
		
		public static void SetAsDefault()
		{
			var fi = typeof(GalaSoft.MvvmLight.Messaging.Messenger).GetField("_defaultInstance", BindingFlags.Static | BindingFlags.NonPublic);
			// Each call creates a fresh instance, so recipients registered on an earlier default
			// instance are not carried over.
			fi?.SetValue(null, new CustomMessenger("Default"));
		}
	}
}
