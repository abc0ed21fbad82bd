/*
 * Animates a ScrollRect one page at a time along a single axis: each time ScrollContents reports
 * contents on a different page, a coroutine eases the normalized scroll position one page step
 * toward it. Init counts the active pages and resets the position to the first page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPageScrolling : Scrolling
{
    [SerializeField]
    private float duration = 0.2f;
    [SerializeField]
    private bool isHorizontal = default;
    [SerializeField]
    private bool isVertical = default;
    [SerializeField]
    private Transform pageTemplate;
    [SerializeField]
    private ScrollRect scrollRect = default;
    [SerializeField]
    private ArrowOnScroll[] arrows = default;

    private Transform prevPage;

    /// <summary>
    /// Normalized distance per page, e.g. 5 pages gives 0.25.
    /// </summary>
    private float Units
    {
        get
        {
            return 1.0f / (countOfPages - 1);
        }
    }

    /// <summary>
    /// Reads and writes the position on the configured axis, with horizontal taking precedence;
    /// with neither axis set the getter returns -1 and the setter does nothing.
    /// </summary>
    private float ScrollNormal
    {
        get
        {
            if (isHorizontal) return scrollRect.horizontalNormalizedPosition;
            if (isVertical) return scrollRect.verticalNormalizedPosition;
            return -1;
        }
        set
        {
            if (isHorizontal) scrollRect.horizontalNormalizedPosition = value;
            else if (isVertical) scrollRect.verticalNormalizedPosition = value;
        }
    }

    /// <summary>
    /// Target normalized position; it accumulates page steps, so an interrupted scroll still ends
    /// on the right page.
    /// </summary>
    private float progress = 0.0f;

    public bool isScrolling;

    private int countOfPages;

    void Start()
    {
        this.Init();
    }

    public void Init()
    {
        countOfPages = 0;
        foreach (Transform content in scrollRect.content)
        {
            if (content.gameObject.activeSelf)
                countOfPages++;
        }

        // A single page hides every arrow; otherwise onValueChanged is raised once per arrow with
        // the start-of-axis value.
        if (countOfPages == 1)
        {
            foreach (var arrow in arrows)
            {
                arrow.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (var arrow in arrows)
            {
                if (isHorizontal)
                {
                    scrollRect.onValueChanged?.Invoke(Vector2.zero);
                }
                else
                {
                    scrollRect.onValueChanged?.Invoke(Vector2.up);
                }
            }
        }

        progress = 0;
        ScrollNormal = 0.0f;
        prevPage = null;
    }

    void OnDisable()
    {
        // Stopped coroutines never reach their final line, so isScrolling is cleared here by hand.
        StopAllCoroutines();
        isScrolling = false;
    }

    public override void ScrollContents(Transform contents)
    {
        Transform thisPage = contents.parent;

        if (prevPage != thisPage)
        {
            if (prevPage != null)
            {
                Vector2 moveDirection = thisPage.localPosition - prevPage.localPosition;
                if (isHorizontal)
                {
                    StopAllCoroutines();
                    // Only the sign of the offset is used, so each page change moves exactly one
                    // step.
                    StartCoroutine(CoScroll((moveDirection.x > 0 ? 1 : -1) * Units));
                }
                else if (isVertical)
                {
                    StopAllCoroutines();
                    StartCoroutine(CoScroll((moveDirection.y > 0 ? 1 : -1) * Units));
                }
            }
            prevPage = thisPage;
        }
    }

    private IEnumerator CoScroll(float additialnalValue)
    {
        isScrolling = true;

        float start = ScrollNormal;
        progress += additialnalValue;

        float time = 0;
        while (time < 1)
        {
            // time reaches 1 after duration seconds; at 0.2 seconds and 60 frames per second that
            // is about 12 frames, and Lerp clamps so the last frame lands on progress.
            time += Time.deltaTime * 1.0f / duration;
            ScrollNormal = Mathf.Lerp(start, progress, time);
            yield return null;
        }

        isScrolling = false;
    }
}
