namespace MediaManager.Model
{
	/// <summary>
	/// Base of every entity of the library.
	/// </summary>
	public class EntityBase
	{
		public int Id { get; set; }
	}

	public interface INamedEntity
	{
		string Name { get; }
	}
}
