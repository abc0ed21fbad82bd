/*
 * Fixed-capacity ring buffer that holds the most recent values. PushBack overwrites the slot at
 * tail and advances it, wrapping to 0. Once the buffer is full, tail is also the oldest slot, so
 * the indexer reads logical position i at tail + i. Resize rebuilds the backing array at a new
 * length.
 */
using System;
using UnityEngine;

[Serializable]
public class CircularBuffer<T>
{
	[SerializeField]
	[ReadOnly]
	private T[] array;

	/// <summary>
	/// Next slot PushBack writes; the indexer treats it as logical position 0.
	/// </summary>
	private int tail;

	public T this[int i]
	{
		get
		{
			if (i < 0) // i는 0 이상이어야 하는 규칙
			{
				Debug.LogError(string.Format("Index value must be Non-negative. input value is [{0}]", i));
				return default;
			}

			if (i >= array.Length) // 길이 초과할 시 에러 발생
			{
				Debug.LogError(string.Format("OutOfIndex : capacity is [{0}], but input value is [{1}]", array.Length, i));
				return default;
			}

			// Wraps at most once, since i < Length and tail < Length; e.g. capacity 4, tail 3, i 2
			// gives 5, then 1.
			var index = tail + i;
			if (index > array.Length - 1)
			{
				index -= array.Length;
			}
			return array[index];
		}
	}

	public CircularBuffer(int capacity = 1)
	{
		array	= new T[capacity];
		tail	= 0;
	}

	// 가장 최근 내용에 등록하기 (차례로 tail에 들어가며 FIFO를 유지하는 형태)
	public void PushBack(T element)
	{
		array[tail] = element;
		++tail;
		if (tail == array.Length)
		{
			tail = 0;
		}
	}

	public void Resize(int newSize, T defaultElement)
	{
		var oldSize = array.Length;
		if (newSize == oldSize)
		{
			return;
		}

		var arr = new T[newSize];
		if (newSize < oldSize)
		{
			// smaller
			for (var i = 0; i < arr.Length; ++i)
			{
				// Keeps the newest newSize values, oldest first; e.g. old 4, tail 1, new 2 reads
				// slots 3 then 0, and tail resets to 0.
				arr[i] = array[(tail + oldSize - newSize + i) % oldSize];
			}
			tail = 0;
		}
		else if (newSize > oldSize)
		{
			// bigger
			for (var i = 0; i < arr.Length; ++i)
			{
				// Growing copies each slot to the same physical position, pads the new slots with
				// defaultElement and leaves tail unchanged.
				arr[i] = array.Length > i ? array[i] : defaultElement;
			}
		}
		array = arr;
	}
}
