/*
 * Keeps the focused item of a ScrollRect in view by animating the normalized position when focus
 * moves near an edge. Initialize records the active children of the content and the normalized
 * step per item, or per row for grids. It also hooks the arrow indicators to scroll changes.
 * ScrollContents compares the new focus with the previous one to choose a direction. It then uses
 * ContentIndex, the first visible row, to decide whether and where PlayScroll should move the
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrolling : Scrolling
{
	[SerializeField]
	protected ScrollRect scrollRect;
	[SerializeField]
	private ArrowOnScroll[] arrows;

	[Space]
	[SerializeField]
	private int countOfItemsOnScreen; // 화면에 보여지는 최대 표시 개수
	[SerializeField]
	private int scollingCorrectionValue; // 스크롤 시에 보여지는 아이템 개수 보정값
	[SerializeField]
	private float duration = 0.2f; // 스크롤 시간

	[SerializeField]
	private AnimationCurve movementCurve; // 스크롤 진행 속도 제어

	private LayoutGroup layoutGroup;
	/// <summary>
	/// Normalized distance for one row; with 10 items and 4 on screen, CountOfLastItems is 6 and
	/// units is 1/6.
	/// </summary>
	private float units;
	private List<Transform> contentsList;
	private Transform prev;

	/// <summary>
	/// -1 means no target yet, so the != 0 and != 1 guards in ScrollContents do not block the first
	/// scroll.
	/// </summary>
	private float targetVerticalNormal = -1;
	private float targetHorizotnalNormal = -1;

	private IEnumerator scrollProcess;

	protected virtual void Awake()
	{
		Initialize();
	}

	public void Initialize()
	{
		layoutGroup = scrollRect.content.GetComponent<LayoutGroup>();
		contentsList = new List<Transform>();

		// Only children active at this moment are counted; items activated later are not in
		// contentsList until Initialize runs again.
		foreach (Transform t in scrollRect.content)
		{
			if (t.gameObject.activeInHierarchy == true)
			{
				contentsList.Add(t);
			}
		}

		units = 1f / CountOfLastItems;

		foreach (var arrow in arrows)
		{
			scrollRect.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<Vector2>(arrow.OnValueChanged));
		}
	}

	private void OnEnable()
	{
		// Grid counts become rows through integer division; e.g. 7 items with 3 per row give 2.
		int count = contentsList.Count;
		if (layoutGroup is GridLayoutGroup)
		{
			count /= (layoutGroup as GridLayoutGroup).constraintCount;
		}
		if (count > countOfItemsOnScreen)
		{
			if (arrows.Length != 0)
			{
				if (scrollRect.horizontal == true)
				{
					// Fires the change event with the starting position so arrows update before
					// any user scroll; horizontal starts at the left and vertical at the top.
					scrollRect.onValueChanged.Invoke(Vector2.zero);
				}
				else if (scrollRect.vertical == true)
				{
					scrollRect.onValueChanged.Invoke(Vector2.up);
				}
			}
		}
		else
		{
			foreach (var arrow in arrows)
			{
				arrow.gameObject.SetActive(false);
			}
		}

		// 처음 시작 노멀값
		SetNormal(Vector2.up);
		// Resets the state ScrollContents relies on, so the first move after enabling is measured
		// from 0 and is not blocked by an old target.
		targetVerticalNormal = -1;
		targetHorizotnalNormal = -1;
		prev = null;
	}

	void SetNormal(Vector2 normal)
	{
		scrollRect.normalizedPosition = normal;
	}

	public override void ScrollContents(Transform current)
	{
		if (current == prev)
			return;

		if (scrollRect.vertical == true)
		{
			// The difference is truncated to int, so a move of less than one unit counts as zero
			// and does not scroll.
			int moveDistance = (int)(current.localPosition.y - (prev == null ? 0 : prev.localPosition.y));
			prev = current;
			for (int i = 0; i < contentsList.Count; ++i)
			{
				if (contentsList[i] != current) continue;

				// Moving down past the last visible row; e.g. row 5, correction 0, 4 on screen,
				// units 1/6 gives 1 - 2/6 ≈ 0.67, so ContentIndex becomes 2 and row 5 sits at the
				// bottom.
				if (moveDistance < 0 && targetVerticalNormal != 0f
					&& GetIndex(i) + scollingCorrectionValue >= ContentIndex + countOfItemsOnScreen)
				{
					targetVerticalNormal = Mathf.Clamp(1f - (GetIndex(i) + scollingCorrectionValue + 1 - countOfItemsOnScreen) * units, 0f, 1f);
					PlayScroll(new Vector2(0.5f, targetVerticalNormal));
				}
				else if (moveDistance > 0 && targetVerticalNormal != 1f
					&& GetIndex(i) - scollingCorrectionValue <= ContentIndex)
				{
					// Moving up onto the first visible row places that row, less the correction,
					// at the top.
					targetVerticalNormal = Mathf.Clamp(1f - (GetIndex(i) - scollingCorrectionValue) * units, 0f, 1f);
					PlayScroll(new Vector2(0.5f, targetVerticalNormal));
				}
			}
		}
		if (scrollRect.horizontal == true)
		{
			int moveDistance = (int)(current.localPosition.x - (prev == null ? 0 : prev.localPosition.x));
			prev = current;
			for (int i = 0; i < contentsList.Count; ++i)
			{
				if (contentsList[i] != current) continue;

				// Horizontal normal grows to the right, so the targets use the row offset directly
				// instead of 1 minus it.
				if (moveDistance > 0 && targetHorizotnalNormal != 1f
					&& GetIndex(i) + scollingCorrectionValue >= ContentIndex + countOfItemsOnScreen)
				{
					targetHorizotnalNormal = Mathf.Clamp((GetIndex(i) + scollingCorrectionValue + 1 - countOfItemsOnScreen) * units, 0f, 1f);
					PlayScroll(new Vector2(targetHorizotnalNormal, 0.5f));
				}
				else if (moveDistance < 0 && targetHorizotnalNormal != 0f
					&& GetIndex(i) - scollingCorrectionValue <= ContentIndex)
				{
					targetHorizotnalNormal = Mathf.Clamp((GetIndex(i) - scollingCorrectionValue) * units, 0f, 1f);
					PlayScroll(new Vector2(targetHorizotnalNormal, 0.5f));
				}
			}
		}
	}

	// 스크롤에서 보여지는 index
	private int ContentIndex
	{
		get
		{
			float index = -1;
			if (layoutGroup is VerticalLayoutGroup)
			{
				// Vertical normal 1 is the top, so it is inverted; e.g. 0.5 with 6 hidden rows
				// gives row 3.
				index = (1 - scrollRect.verticalNormalizedPosition) * CountOfLastItems;
			}
			else if (layoutGroup is HorizontalLayoutGroup)
			{
				index = scrollRect.horizontalNormalizedPosition * CountOfLastItems;
			}
			else if (layoutGroup is GridLayoutGroup)
			{
				if (scrollRect.vertical)
				{
					index = (1 - scrollRect.verticalNormalizedPosition) * CountOfLastItems;
				}
				else if (scrollRect.horizontal)
				{
					index = scrollRect.horizontalNormalizedPosition * CountOfLastItems;
				}
			}

			return (int)index;
		}
	}

	private int CountOfLastItems
	{
		get
		{
			if (layoutGroup is GridLayoutGroup)
			{
				// Number of rows that cannot fit at once, i.e. how far the first visible row can
				// advance.
				return Mathf.CeilToInt((float)contentsList.Count / (float)(layoutGroup as GridLayoutGroup).constraintCount) - countOfItemsOnScreen;
			}
			return contentsList.Count - countOfItemsOnScreen;
		}
	}

	private int GetIndex(int index)
	{
		if (layoutGroup is GridLayoutGroup)
		{
			// Converts a child index to its row in a grid.
			index = index / (layoutGroup as GridLayoutGroup).constraintCount;
		}
		return index;
	}

	// 다음 위치까지 이동 시키기
	private void PlayScroll(Vector2 targetNormal)
	{
		if (duration == 0) // duration 값이 0이면, 재생 없이 바로 이동
		{
			SetNormal(targetNormal);
			return;
		}

		// Stops the running animation so only one coroutine writes normalizedPosition.
		if (scrollProcess != null)
		{
			StopCoroutine(scrollProcess);
		}

		scrollProcess = CoScrolling(targetNormal);
		StartCoroutine(scrollProcess);
	}

	// 스크롤 재생
	private IEnumerator CoScrolling(Vector2 targetNormal)
	{
		Vector2 initialNormal = scrollRect.normalizedPosition;
		float timer = 0f;

		while (timer <= 1f)
		{
			// duration에 따른 timer 변화 수정
			timer += Time.deltaTime * 1f / duration;

			// 값 변경
			scrollRect.normalizedPosition = Vector2.Lerp(initialNormal, targetNormal, movementCurve.Evaluate(timer));

			yield return null;
		}

		// 오차를 줄이기 위한 연산
		scrollRect.normalizedPosition = targetNormal;
	}
}
