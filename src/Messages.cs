/*
 * Defines message types passed through the MVVM Light messenger. Each is a plain data carrier, and
 * most fix their payload in the constructor as get-only properties. BrowseFolderMessage instead
 * has a settable FolderPath, which a receiver can fill in and the sender can read after Send.
 */
using GalaSoft.MvvmLight.Messaging;
using MediaManager.ItemDisplay;
using MediaManager.Model;
using MediaManager.Tagging;
using MediaManager.ViewModel;

namespace MediaManager
{
	internal class PropertyChangedMessage : MessageBase
	{
		/// <summary>
		/// The sender is passed on to MessageBase. Because the names are a params array, a call
		/// that lists no names gets an empty array, not null.
		/// </summary>
		public PropertyChangedMessage(object sender, params string[] propertyNames) : base(sender) { this.PropertyNames = propertyNames; }
		public string[] PropertyNames { get; }
	}

	internal class IdentifierChangedMessage : MessageBase
	{
		/// <summary>
		/// Uses the parameterless MessageBase constructor, so Sender stays null.
		/// </summary>
		public IdentifierChangedMessage(EntityBase entity, object oldIdentifier, object newIdentifier)
		{
			Entity = entity;
			OldIdentifier = oldIdentifier;
			NewIdentifier = newIdentifier;
		}

		public EntityBase Entity { get; }
		public object OldIdentifier { get; }
		public object NewIdentifier { get; }
	}

	public class EditPropertiesMessage : MessageBase
	{
		/// <summary>
		/// Only itemDisplay is required. MediaType and EditedTags are null when they are not
		/// passed.
		/// </summary>
		public EditPropertiesMessage(MoItemDisplayData itemDisplay, TagsCollection editedTags = null, MediaTypes? mediaType = null)
		{
			MediaType = mediaType;
			ItemDisplayData = itemDisplay;
			EditedTags = editedTags;
		}
		public MediaTypes? MediaType { get; }
		public MoItemDisplayData ItemDisplayData { get; }
		public TagsCollection EditedTags { get; }
	}

	public class DeleteFilesMessage : MessageBase
	{
		public DeleteFilesMessage(System.Collections.Generic.IEnumerable<FileVm> files)
		{
			// Copies the sequence into a new list, so later changes to the caller's collection do
			// not reach the message.
			Files = new System.Collections.Generic.List<FileVm>(files);
		}

		public System.Collections.Generic.List<FileVm> Files { get; }
	}
	
	public class BrowseFolderMessage : MessageBase
	{
		public string FolderPath { get; set; }
	}

	public class IgnorePathMessage : MessageBase
	{
		/// <summary>
		/// Without the optional arguments, IsFileName is false and SecondsToIgnore is 30.
		/// </summary>
		public IgnorePathMessage(string path, bool isFileName = false, int secondsToIgnore = 30)
		{
			this.Path = path;
			this.IsFileName = isFileName;
			this.SecondsToIgnore = secondsToIgnore;
		}

		public string Path { get; }
		public bool IsFileName { get; }
		public int SecondsToIgnore { get; }
	}
}
