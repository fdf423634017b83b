/*
 * A named category entity; its Name is not checked and may be null.
 */
namespace MediaManager.Model
{
	public class Category : EntityBase, INamedEntity
	{
		public string Name { get; set; }
	}
}
