// Stand-in for Unity's sorting group (UnityEngine.Rendering.SortingGroup).
namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
	}
}
