/*
 * Selectable that edits an integer shown by an ImageNumber with left and right input while it
 * holds UI selection. OnSelect enables its own PlayerControls, switches to the highlight digit and
 * makes the group opaque. OnDeselect reverses that, copies the edited number to the normal digit
 * and clears the hold state. In Update a fresh press steps the value once. Holding past
 * waitingTimeForAutoCount repeats the step every timeBetweenAutoCounting seconds. Every change
 * stays within 0 to MaxNumber and is reported through OnChangeValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Events;

public class HorizontalButtonDigits : Selectable, ISelectHandler, IDeselectHandler
{
	[SerializeField] protected CanvasGroup canvasGroup;

	[Header("Image Number")]
	[SerializeField] private bool useNormalDigit;
	/// <summary>
	/// This digit is the one input edits. normalDigit shows a copy only while the button is not
	/// selected, and only when useNormalDigit is set.
	/// </summary>
	[SerializeField] private ImageNumber highlightDigit;
	[SerializeField] private ImageNumber normalDigit;

	[Header("Transparnet")]
	[SerializeField] protected bool useTransparentWhenNotHighlighted = true;
	[Range(0f, 1f)]
	[SerializeField] protected float alphaValueWhenNotHighlight = 0.5f;

	[Header("Sounds")]
	[SerializeField] protected AudioClip cursorSound;

	[Header("Auto")]
	[SerializeField] protected bool isAutoCountable = true;
	[Tooltip("해당 시간 만큼 버튼을 누르고 있으면 변수를 빠르게 변화 시킵니다.")]
	[SerializeField] protected float waitingTimeForAutoCount = 0.5f;
	[SerializeField] protected float timeBetweenAutoCounting = 0.05f;

	[Header("Events")]
	public UnityEvent<int> OnChangeValue;

	private PlayerControls playerControl;

	/// <summary>
	/// isHighlighting gates Update. isWaiting and waitingTimer time the hold before the repeat
	/// starts, and isAutoCounting and autoCountTimer time the repeats.
	/// </summary>
	private bool isHighlighting;
	private bool isWaiting;
	private float waitingTimer;
	private bool isAutoCounting;
	private float autoCountTimer;

	protected override void Awake()
	{
		base.Awake();

		// The controls are only enabled in OnSelect, so an unselected instance reads no input.
		playerControl = new PlayerControls();

		if (useNormalDigit) SetNormalDigit();
		if (useTransparentWhenNotHighlighted) SetTransparentWhenNotHighlighted();
	}

	private void Update()
	{
		if (isHighlighting)
		{
			// 방향키에 따라 highlight digit 의 Number를 변경한다.
			Vector2 v2 = InputManager.Instance.ReadUINavigate(playerControl);
			// key를 누름.
			if (InputManager.Instance.WasPressedUINavigate(playerControl) == true)
			{
				if (v2.x > 0.4f)
				{
					// MaxNumber is an inclusive upper bound: the value stops once it equals it.
					if (highlightDigit.MaxNumber != highlightDigit.Number)
					{
						highlightDigit.Number++;
						AudioManager.Instance.PlaySoundEffect(cursorSound);
						OnChangeValue?.Invoke(highlightDigit.Number);
					}
				}
				else if (v2.x < -0.4f)
				{
					if (highlightDigit.Number > 0)
					{
						highlightDigit.Number--;
						AudioManager.Instance.PlaySoundEffect(cursorSound);
						OnChangeValue?.Invoke(highlightDigit.Number);
					}
				}

				// Set for any navigation press, including a vertical one or one at a bound, so
				// holding any direction starts the hold timer.
				isWaiting = true;
			}
			// key를 땜.
			else if (InputManager.Instance.WasReleasedUINavigate(playerControl) == true)
			{
				isWaiting = false;
				waitingTimer = 0f;

				if (isAutoCounting)
				{
					isAutoCounting = false;
					autoCountTimer = 0f;
					// The release sound plays only when auto-repeat was running, because repeat
					// steps are silent.
					AudioManager.Instance.PlaySoundEffect(cursorSound);
				}
			}

			// Auto Count
			if (!isAutoCountable)
				return;

			// key를 누르고 Auto Counting을 준비.
			if (isWaiting)
			{
				// Example with the defaults: after 0.5 s of holding, repeat starts and steps once
				// per 0.05 s.
				waitingTimer += Time.deltaTime;
				if (waitingTimer >= waitingTimeForAutoCount)
				{
					isAutoCounting = true;
					isWaiting = false;
				}
			}

			// key를 누르고 일정시간 지난 후 Auto Counting 시작.
			if ( isAutoCounting)
			{
				autoCountTimer += Time.deltaTime;
				if (autoCountTimer >= timeBetweenAutoCounting)
				{
					// The interval is subtracted rather than zeroed, so leftover time is kept.
					// With a 0.12 s frame, one step runs and 0.07 carries over; a frame never runs
					// more than one step.
					autoCountTimer -= timeBetweenAutoCounting;

					// v2 is the current reading, so a held direction keeps stepping and a centred
					// stick steps nothing.
					if (v2.x > 0.4f)
					{
						if (highlightDigit.MaxNumber != highlightDigit.Number)
						{
							highlightDigit.Number++;
							OnChangeValue?.Invoke(highlightDigit.Number);
						}
					}
					else if (v2.x < -0.4f)
					{
						if (highlightDigit.Number > 0)
						{
							highlightDigit.Number--;
							OnChangeValue?.Invoke(highlightDigit.Number);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the value without raising OnChangeValue. normalDigit is updated too, so the unselected
	/// display matches.
	/// </summary>
	public void UpdateNumber(int digit)
	{
		highlightDigit.Number = digit;
		if (useNormalDigit == true)
			normalDigit.Number = digit;
	}

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);

		playerControl.Enable();
		if (useNormalDigit) SetHighlightDigit();
		if (useTransparentWhenNotHighlighted) SetOpaqueWhenHighlighted();
		isHighlighting = true;
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);

		playerControl.Disable();
		if (useNormalDigit)
		{
			SetNormalDigit();
			// The edited value is copied here because only highlightDigit changes while the button
			// is selected.
			normalDigit.Number = highlightDigit.Number;
		}
		if (useTransparentWhenNotHighlighted) SetTransparentWhenNotHighlighted();
		// All hold state is cleared, so a later select starts with no pending auto-repeat.
		isWaiting = false;
		waitingTimer = 0f;
		isAutoCounting = false;
		autoCountTimer = 0f;
		isHighlighting = false;
	}

	private void SetNormalDigit()
	{
		highlightDigit.gameObject.SetActive(false);
		normalDigit.gameObject.SetActive(true);
	}

	private void SetHighlightDigit()
	{
		normalDigit.gameObject.SetActive(false);
		highlightDigit.gameObject.SetActive(true);
	}

	private void SetTransparentWhenNotHighlighted()
	{
		canvasGroup.alpha = alphaValueWhenNotHighlight;
	}

	private void SetOpaqueWhenHighlighted()
	{
		canvasGroup.alpha = 1f;
	}
}
