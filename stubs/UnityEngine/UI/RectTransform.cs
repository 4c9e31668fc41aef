// Stand-in for the Unity engine: RectTransform, a Transform with the rectangle of a UI element.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 offsetMin
		{
			get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
			set
			{
				Vector2 change = value - offsetMin;
				sizeDelta -= change;
				anchoredPosition += new Vector2(change.x * (1f - pivot.x), change.y * (1f - pivot.y));
			}
		}

		/// <summary>The rectangle in local space: its size is sizeDelta (anchors are not stretched here).</summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}
}
