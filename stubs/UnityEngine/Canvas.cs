// Stand-in for Unity: Canvas (sorting values only; nothing is drawn).
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
	}
}
