/*
 * Raycast and geometry helpers for movement and collision. The wall checks cast two crossing
 * diagonals between the current and target heights, so a wall is found whichever way the vertical
 * offset runs. The ceiling and ground checks cast vertical rays with fixed margins. The remaining
 * helpers compute an overlap centre, a penetration depth and a padded string array.
 */
using UnityEngine;

public static class Util
{
	public static bool CastRayToWall(Vector3 start, Vector3 end, float moveAmountX, out RaycastHit wallHit, LayerMask collisionLayerMask, bool isDrawingGizmo = true)
	{
		Vector3 newEnd = end + Vector3.right * moveAmountX;
		if (isDrawingGizmo)
			Debug.DrawLine(start, newEnd, Color.cyan);

		// Swapping the y values below keeps the same length, so length is computed once for both
		// rays.
		Vector3 direction = (newEnd - start).normalized;
		float lenght = (newEnd - start).magnitude;

		// On a miss, wallHit keeps whatever the last Raycast wrote; the scalar overload below
		// clears it explicitly.
		if (Physics.Raycast(start, direction, out wallHit, lenght, collisionLayerMask))
			return true;

		// With equal heights the second diagonal would repeat the first ray, so it is skipped.
		if (start.y != newEnd.y)
		{
			float temp = start.y;
			start.y = newEnd.y;
			newEnd.y = temp;

			if (isDrawingGizmo)
				Debug.DrawLine(start, newEnd, Color.cyan);

			direction = (newEnd - start).normalized;
			if (Physics.Raycast(start, direction, out wallHit, lenght, collisionLayerMask))
				return true;
		}

		return false;
	}

	public static bool CastRayToWall(float posX, float posY, float posY2, float posZ, float moveAmount, out RaycastHit wallHit, LayerMask collisionLayerMask)
	{
		Vector3 start = new Vector3(posX, posY, posZ);
		Vector3 end = new Vector3(posX + moveAmount, posY2, posZ);
		Vector3 direction = (end - start).normalized;
		float length = (end - start).magnitude;

		Ray ray = new Ray(start, direction);
		// Always drawn; this overload has no isDrawingGizmo switch.
		Debug.DrawRay(ray.origin, ray.direction * length, Color.blue);
		if (Physics.Raycast(ray, out wallHit, length, collisionLayerMask))
			return true;

		if (posY != posY2)
		{
			start = new Vector3(posX, posY2, posZ);
			end = new Vector3(posX + moveAmount, posY, posZ);
			direction = (end - start).normalized;
			length = (end - start).magnitude;

			ray.origin = start;
			ray.direction = direction;
			if (Physics.Raycast(ray, out wallHit, length, collisionLayerMask))
				return true;
		}

		wallHit = new RaycastHit();
		return false;
	}

	public static bool CastRayToCeiling(Vector3 pos, float moveAmounY, out RaycastHit hit, LayerMask collisionLayerMask, bool isDrawingGizmo = true)
	{
		Vector3 start = new Vector3(pos.x, pos.y, pos.z);
		// The ray reaches one unit beyond the move; e.g. moveAmounY 0.5 casts 1.5 upward.
		Vector3 end = new Vector3(pos.x, pos.y + moveAmounY + 1, pos.z);
		Vector3 direction = (end - start).normalized;
		float length = (end - start).magnitude;

		if (isDrawingGizmo)
			Debug.DrawRay(start, direction * length, Color.red);

		return Physics.Raycast(start, direction, out hit, length, collisionLayerMask);
	}

	public static bool CastRayToGround(Vector3 pos, float moveAmounY, out RaycastHit hit, LayerMask collisionLayerMask, bool isDrawingGizmo = true)
	{
		// Starts one unit above pos and ends 0.3 below the target; e.g. moveAmounY -0.2 casts 1.5
		// downward.
		Vector3 start = new Vector3(pos.x, pos.y + 1, pos.z);
		Vector3 end = new Vector3(pos.x, pos.y + moveAmounY - 0.3f, pos.z);
		Vector3 direction = (end - start).normalized;
		float length = (end - start).magnitude;

		if (isDrawingGizmo)
			Debug.DrawRay(start, direction * length, Color.red);

		return Physics.Raycast(start, direction, out hit, length, collisionLayerMask);
	}

	/// <summary>
	/// Centre of the overlap of two rectangles given by centre and size, with y up; Min holds the
	/// top-left corner and Max the bottom-right. E.g. centres (0,0) and (1,0), both size (2,2),
	/// give (0.5, 0, 1).
	/// </summary>
	public static Vector3 GetHitRectPos(Vector2 offsetA, Vector2 sizeA, Vector2 offsetB, Vector2 sizeB)
	{
		Vector3 pos = new Vector3(0, 0, 1);

		Vector2 posA_Min = new Vector2(offsetA.x - (sizeA.x / 2f), offsetA.y + (sizeA.y / 2f));
		Vector2 posA_Max = new Vector2(offsetA.x + (sizeA.x / 2f), offsetA.y - (sizeA.y / 2f));

		Vector2 posB_Min = new Vector2(offsetB.x - (sizeB.x / 2f), offsetB.y + (sizeB.y / 2f));
		Vector2 posB_Max = new Vector2(offsetB.x + (sizeB.x / 2f), offsetB.y - (sizeB.y / 2f));

		float maxX = posA_Min.x > posB_Min.x ? posA_Min.x : posB_Min.x;
		float minX = posA_Max.x < posB_Max.x ? posA_Max.x : posB_Max.x;

		float maxY = posA_Min.y < posB_Min.y ? posA_Min.y : posB_Min.y;
		float minY = posA_Max.y > posB_Max.y ? posA_Max.y : posB_Max.y;

		pos.x = (minX + maxX) / 2;
		pos.y = (maxY + minY ) / 2;
		pos.z = 1;

		return pos;
	}

	public static float GetDistanceHitCirclePoint(Vector2 circleCenter, float radius, Vector2 point)
	{
		Vector2 vec = circleCenter - point;
		// Penetration depth: radius 2 with the point 1.5 away gives 0.5; points outside give 0.
		float r = radius - Mathf.Sqrt(vec.x * vec.x + vec.y * vec.y);

		if (r < 0)
		{
			return 0;
		}

		return r;
	}

	public static void ResizeArray(ref string[] array, int newSize, string defaultValue = "0")
	{
		System.Array.Resize(ref array, newSize);

		for (int i = 0; i < newSize; ++i)
		{
			// Both new slots and existing empty or null entries receive defaultValue.
			if (array[i] == null || array[i] == "")
			{
				array[i] = defaultValue;
			}
		}
	}
}
