/*
 * Uses DOTween to animate an object between a "from" pose and its resting pose: position,
 * rotation, scale, and alpha through a CanvasGroup or else an Image. Start records the resting
 * pose and Init snaps the object to the from pose. StartTransition tweens toward the resting pose
 * and OutTransition tweens back to the from pose, and each one cascades to child Transition
 * components. Both run Play, which waits in real time, launches the tweens and can ping-pong. A
 * static stacked delay, cleared every LateUpdate, staggers components that awaken in the same
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class Transition : MonoBehaviour {
	private CanvasGroup canvasGroup;
	private Image image;
	public float delay = 0;
	[SerializeField]
	private float duration = 1;
	[SerializeField]
	private bool playOnAwake = true;
	[SerializeField]
	private bool stackDelay;
	/// <summary>
	/// This is shared by every instance. It is summed in Awake and reset each LateUpdate, so only
	/// components that awaken in the same frame stack.
	/// </summary>
	private static float stackedDelay = 0;
	public Vector3 fromRotation;
	[SerializeField]
	private Vector3 fromPos;
	[SerializeField]
	private bool useWorldPos;
	[SerializeField]
	private float fromAlpha = 1;
	[SerializeField]
	private Vector3 fromScale = Vector3.one;
	/// <summary>
	/// Counts the legs played before stopping, including the first one; any negative value
	/// ping-pongs forever.
	/// </summary>
	[SerializeField]
	private int loop;
	[SerializeField]
	private bool realTime = true;
	[SerializeField]
	private Ease easeType = Ease.OutQuad;

	private Vector3 startPos;
	private Vector3 startRotation;
	private Vector3 startScale;
	private float startAlpha;
	private Vector3 fromPrecisePos;
	private Vector3 fromPreciseRotation;
	private Vector3 fromPreciseScale;
	private int loopCount;
	private IEnumerator playing;
	private bool wait;
	private bool set;

	private void Awake()
	{
		if (!canvasGroup)
			canvasGroup = GetComponent<CanvasGroup>();
		// The CanvasGroup is the alpha source when present, otherwise the Image is; startAlpha
		// keeps the resting alpha and the object starts at fromAlpha.
		if (!canvasGroup)
		{
			image = GetComponent<Image>();
			if (image)
			{
				startAlpha = image.color.a;
				image.color = new Color(image.color.r, image.color.g, image.color.b, fromAlpha);
			}
		}
		else
		{
			startAlpha = canvasGroup.alpha;
			canvasGroup.alpha = fromAlpha;
		}

		// Example: three stacking components with delay 0.2 that awaken together get 0.2, 0.4 and
		// 0.6.
		if (stackDelay)
		{
			stackedDelay += delay;
			delay = stackedDelay;
		}
	}

	private void Start()
	{
		// Init may already have run Start, and the resting pose must be captured only once, before
		// Init moves the object.
		if (set)
			return;

		startRotation = transform.rotation.eulerAngles;
		startPos = transform.position;
		startScale = transform.localScale;
		set = true;
		Init();

		if (playOnAwake)
			StartTransition();
	}

	private void LateUpdate()
	{
		stackedDelay = 0;
	}

	private void Init()
	{
		// Makes sure the resting pose is recorded before the object moves to the from pose, even
		// when StartTransition runs before Start.
		if (!set)
			Start();

		// fromPos is a world-space offset from the resting position unless useWorldPos makes it
		// absolute; a zero offset without useWorldPos leaves the position untouched.
		if (fromPos != Vector3.zero || useWorldPos)
		{
			transform.position = startPos;

			if (!useWorldPos)
				transform.Translate(fromPos, Space.World);
			else
				transform.position = fromPos;
		}

		transform.rotation = Quaternion.Euler(fromRotation);
		transform.localScale = fromScale;
		if (canvasGroup)
		{
			canvasGroup.alpha = fromAlpha;
		}
		if (image)
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, fromAlpha);
		}
		// The from pose just reached is stored as the target of the out tweens.
		fromPrecisePos = transform.position;
		fromPreciseScale = transform.localScale;
		fromPreciseRotation = transform.rotation.eulerAngles;
	}

	public void StartTransition()
	{
		StartTransition(true);
	}

	public void StartTransition(bool isParent)
	{
		loopCount = 0;
		// DOKill(true) completes running tweens before Init resets the pose.
		transform.DOKill(true);
		if (canvasGroup)
		{
			canvasGroup.DOKill(true);
		}
		if (image)
		{
			image.DOKill(true);
		}
		Init();
		gameObject.SetActive(true);
		if (isParent)
		{
			// The list includes this component, hence the skip. Children get false because this
			// one call already reaches every active descendant.
			Transition[] transitions = GetComponentsInChildren<Transition>();
			for (int i = 0; i < transitions.Length; ++i)
			{
				if (transitions[i] != this)
				{
					transitions[i].StartTransition(false);
				}
			}
		}
		if (playing != null)
			StopCoroutine(playing);
		playing = Play(false);
		StartCoroutine(playing);
	}

	/// <summary>
	/// Setting loopCount to loop means the out animation doesn't bounce back in when loop is
	/// positive. Children are killed and set the same way.
	/// </summary>
	public void OutTransition(bool activate, bool isParent)
	{
		loopCount = loop;
		transform.DOKill(true);
		if (canvasGroup)
		{
			canvasGroup.DOKill(true);
		}
		if (image)
		{
			image.DOKill(true);
		}
		if (isParent)
		{
			Transition[] transitions = GetComponentsInChildren<Transition>();
			for (int i = 0; i < transitions.Length; ++i)
			{
				if (transitions[i] != this)
				{
					transitions[i].OutTransition(true, false);
				}
			}
		}
		// A running in transition stops, so its delayed tweens cannot fight the out tweens.
		if (playing != null)
			StopCoroutine(playing);
		playing = Play(true, activate);
		StartCoroutine(playing);
	}

	public void OutTransition(bool activate)
	{
		// The object must be active for its coroutine to start.
		gameObject.SetActive(true);
		OutTransition(activate, true);
	}

	IEnumerator Play(bool isOut, bool activate = true)
	{
		// Real time is used, so the delay and the wait below ignore Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		float delay = this.delay;
		if (canvasGroup)
		{
			canvasGroup.interactable = !isOut;
		}
		if (delay > 0)
		{
			// Out transitions wait half the delay, for example 0.4 becomes 0.2.
			while (Time.realtimeSinceStartup - startTime < (isOut ? delay / 2f : delay))
				yield return null;
		}
		if (canvasGroup)
			canvasGroup.DOFade(isOut ? fromAlpha : startAlpha, duration).SetUpdate(realTime);
		if (image)
			image.DOFade(isOut ? fromAlpha : startAlpha, duration).SetUpdate(realTime);
		if (fromPos != Vector3.zero || useWorldPos)
			transform.DOMove(isOut ? fromPrecisePos : startPos, duration).SetUpdate(realTime).SetEase(easeType);
		transform.DORotate(isOut ? fromPreciseRotation : startRotation, duration).SetUpdate(realTime);
		transform.DOScale(isOut ? fromPreciseScale : startScale, duration).SetUpdate(realTime);
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < duration)
			yield return null;

		loopCount++;
		// Example with loop 2: StartTransition sets loopCount to 0 and the in leg raises it to 1.
		// An out leg follows with activate true and raises it to 2, then playback stops.
		if (loopCount < loop || loop < 0)
		{
			playing = Play(!isOut);
			StartCoroutine(playing);
		}

		// Deactivates only after an out leg whose caller asked for deactivation.
		if (isOut && !activate)
		{
			wait = false;
			transform.gameObject.SetActive(false);
		}
	}
}
