/*
 * A named artist entity; its Name is not checked and may be null.
 */
namespace MediaManager.Model
{
	public class Artist : EntityBase, INamedEntity
	{
		public string Name { get; set; }
	}
}
