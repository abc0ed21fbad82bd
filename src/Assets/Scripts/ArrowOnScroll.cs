/*
 * Shows its own object only while the ScrollRect position it receives leaves room to scroll in its
 * set direction.
 */
using UnityEngine;

/// <summary>その方向にまだスクロールできる間だけ表示する矢印</summary>
public class ArrowOnScroll : MonoBehaviour
{
	public enum Direction { Up, Down, Left, Right }

	[SerializeField] private Direction direction;

	/// <summary>
	/// Within 0.001 of an edge counts as the end: y of 0.9995 hides the Up arrow.
	/// </summary>
	private const float EDGE = 0.001f;

	// ScrollRect.onValueChanged から正規化位置(左下 0, 右上 1)を受け取る
	public void OnValueChanged(Vector2 normal)
	{
		bool canScroll;
		switch (direction)
		{
			case Direction.Up:
				canScroll = normal.y < 1f - EDGE;
				break;
			case Direction.Down:
				canScroll = normal.y > EDGE;
				break;
			case Direction.Left:
				canScroll = normal.x > EDGE;
				break;
			default:
				canScroll = normal.x < 1f - EDGE;
				break;
		}
		gameObject.SetActive(canScroll);
	}
}
