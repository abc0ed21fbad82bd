using UnityEngine;

/// <summary>その方向にまだスクロールできる間だけ表示する矢印</summary>
public class ArrowOnScroll : MonoBehaviour
{
	public enum Direction { Up, Down, Left, Right }

	[SerializeField] private Direction direction;

	private const float EDGE = 0.001f;

	// ScrollRect.onValueChanged から正規化位置(左下 0, 右上 1)を受け取る
	public void OnValueChanged(Vector2 normal)
	{
		bool canScroll = direction switch
		{
			Direction.Up => normal.y < 1f - EDGE,
			Direction.Down => normal.y > EDGE,
			Direction.Left => normal.x > EDGE,
			_ => normal.x < 1f - EDGE,
		};
		gameObject.SetActive(canScroll);
	}
}
