/*
 * ImageDigits with an inspector-set upper limit, exposed read-only as MaxNumber.
 */
using UnityEngine;

/// <summary>オプション項目の値(0~MaxNumber)を数字画像で表示する</summary>
public class ImageNumber : ImageDigits
{
	[SerializeField] private int maxNumber;

	public int MaxNumber => maxNumber;
}
