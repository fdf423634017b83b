namespace MediaManager.Model
{
	public class Genre : EntityBase, INamedEntity
	{
		public string Name { get; set; }

		/// <summary>
		/// Null when the genre has no name.
		/// </summary>
		internal NormalizedString NormalizedName => Name.ToNormalizedString();
	}
}
