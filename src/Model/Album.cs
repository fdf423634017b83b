/*
 * A named album entity; its Name is not checked and may be null.
 */
namespace MediaManager.Model
{
	public class Album : EntityBase, INamedEntity
	{
		public string Name { get; set; }
	}
}
