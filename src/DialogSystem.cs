/*
 * Plays scripted conversations: each Conversation asset holds actors with portrait sprites and an
 * ordered list of dialog lines, and one persistent DialogSystem displays them. SetConversation
 * builds lowercase-keyed lookup tables on the asset and resets the progress state. Each NextDialog
 * call then either finishes the current typing, hides the box, shows the next line or ends the
 * conversation. TypingMessage reveals the message one letter at a time and clears `typingCor` when
 * it is done, which is what lets the next NextDialog call advance. Skip mode calls NextDialog
 * every physics step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
using DG.Tweening;
using Sirenix.OdinInspector;

[Serializable]
public class Conversation : SerializedScriptableObject
{
	[Serializable]
	public class Actor
	{
		public string name;

		public int baseIndex;

		public Sprite[] spriteBase;

		public Sprite[] expressions;

		public Vector2 expressionPos;

		public Vector2 expressionSize;

		/// <summary>
		/// Maps each expression sprite's lowercased name to the sprite. SetConversation rebuilds
		/// it.
		/// </summary>
		public Dictionary<string, Sprite> _expressions;
	}

	[Serializable]
	public struct Dialog
	{
		public string[] allActors;

		/// <summary>
		/// Compared exactly to an allActors entry to choose the highlighted portrait, and looked up
		/// in lowercase to pick the displayed name.
		/// </summary>
		public string talkingActors;

		/// <summary>
		/// Indexed in step with allActors; a missing or empty entry hides that slot's expression
		/// image.
		/// </summary>
		public string[] expressions;

		public DialogCharacterEffect[] actorsEffect;

		public DialogScreenEffect screenEffect;

		[Multiline(3)]
		public string message;

		public bool hideAfter;

		public AudioClip sfx;

		public AudioClip music;

		public Sprite showImage;
	}

	public ListActor listActor;

	public Sprite background;

	public AudioClip bgm;

	[TableList]
	public Dialog[] dialogs;

	public List<string> tags;

	public string nextScene;
}
public class DialogSystem : MonoBehaviour
{
	public Conversation conversation;

	public static DialogSystem instance;

	[SerializeField]
	private float typingDelay = 0.05f;

	[SerializeField]
	private float transitionDur = 0.6f;

	[SerializeField]
	private Image[] baseImages;

	[SerializeField]
	private Image[] expressionImages;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text messageText;

	[SerializeField]
	private GameObject pressButton;

	[SerializeField]
	private CanvasGroup dialogBox;

	public Image backgroundImage;

	[SerializeField]
	private Image showImage;

	public Action<int, bool> onNextDialog;

	private int letterIndex;

	private IEnumerator typingCor;

	private string messageToType;

	private bool skip;

	private AudioSource audioSource;

	private bool done;

	private CanvasGroup allGroup;

	private int dialogIndex;

	private bool skipped;

	private void Awake()
	{
		if (instance == null)
		{
			DontDestroyOnLoad(this);
			allGroup = GetComponent<CanvasGroup>();
			instance = this;
			audioSource = GetComponent<AudioSource>();
			for (int i = 0; i < baseImages.Length; i++)
			{
				baseImages[i].color = Color.clear;
				expressionImages[i].color = Color.clear;
			}
			gameObject.SetActive(false);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void SetConversation(Conversation conversation)
	{
		print("set");
		ShowDialog(true);
		gameObject.SetActive(true);
		// Lowercases the asset's tags in place, so the change stays on the shared Conversation.
		for (int i = 0; i < conversation.tags.Count; i++)
		{
			conversation.tags[i] = conversation.tags[i].ToLower();
		}
		this.conversation = conversation;
		AudioSource musicSource = Camera.main.GetComponent<AudioSource>();
		if (conversation.bgm != null)
		{
			musicSource.clip = conversation.bgm;
			musicSource.Play();
		}
		backgroundImage.sprite = conversation.background;
		if (backgroundImage.sprite == null)
		{
			backgroundImage.color = Color.clear;
		}
		else
		{
			backgroundImage.color = Color.white;
		}
		Conversation.Actor[] actors = conversation.listActor.actors;
		foreach (Conversation.Actor actor in actors)
		{
			// Takes the skin chosen in the save data, keyed by the lowercased actor name, as the
			// portrait index. This also overwrites baseIndex on the asset itself.
			if (DataStorage.instance.currentData.charSkins.ContainsKey(actor.name.ToLower()))
			{
				actor.baseIndex = DataStorage.instance.currentData.charSkins[actor.name.ToLower()];
			}
		}
		conversation.listActor._actors = new Dictionary<string, Conversation.Actor>();
		for (int j = 0; j < conversation.listActor.actors.Length; j++)
		{
			// Null sprites are stored under the empty key. Dictionary.Add throws on a repeated
			// key, so two sprites with the same lowercased name, or two null entries, stop the
			// setup here. The same holds for actor names below.
			conversation.listActor.actors[j]._expressions = new Dictionary<string, Sprite>();
			for (int k = 0; k < conversation.listActor.actors[j].expressions.Length; k++)
			{
				string expressionName = (conversation.listActor.actors[j].expressions[k] != null) ? conversation.listActor.actors[j].expressions[k].name.ToLower() : string.Empty;
				conversation.listActor.actors[j]._expressions.Add(expressionName, conversation.listActor.actors[j].expressions[k]);
			}
		}
		for (int l = 0; l < conversation.listActor.actors.Length; l++)
		{
			conversation.listActor._actors.Add(conversation.listActor.actors[l].name.ToLower(), conversation.listActor.actors[l]);
		}
		// Starts at -1 so the NextDialog call below moves to the first line, index 0.
		dialogIndex = -1;
		done = false;
		skipped = false;
		NextDialog();
	}

	public void ShowDialog(bool state)
	{
		// Any call also turns skip mode off. DOKill stops a fade that is still running so that two
		// fades do not fight over alpha.
		skip = false;
		allGroup.blocksRaycasts = state;
		allGroup.DOKill();
		allGroup.DOFade(state ? 1 : 0, transitionDur);
	}

	public void NextDialog()
	{
		if (done)
		{
			return;
		}
		// While a message is still typing, a call only pushes letterIndex to the end. The typing
		// loop then finishes on its next step, and a later call advances.
		if (typingCor != null)
		{
			letterIndex = messageToType.Length;
			return;
		}
		if (dialogIndex > 0 && dialogIndex < conversation.dialogs.Length && conversation.dialogs[dialogIndex].hideAfter && allGroup.alpha == 1f)
		{
			ShowDialog(false);
			return;
		}
		dialogIndex++;
		if (onNextDialog != null)
		{
			// The second argument tells listeners whether this step moves past the last line.
			onNextDialog(dialogIndex, dialogIndex >= conversation.dialogs.Length);
		}
		if (dialogIndex >= conversation.dialogs.Length)
		{
			// `done` makes every further call return at once until SetConversation resets it.
			done = true;
			ShowDialog(false);
			backgroundImage.gameObject.SetActive(false);
			if (!DebugMode.activated)
			{
				print("sending event");
				AnalyticsEvent.Custom("conversation_complete", new Dictionary<string, object>
				{
					{
						"id",
						conversation.name
					},
					{
						"skip",
						skipped
					},
					{
						"seconds_spent",
						Time.timeSinceLevelLoad
					}
				});
			}
			if (conversation.nextScene != string.Empty)
			{
				UIFunctions.GoToScene2(conversation.nextScene);
			}
		}
		else
		{
			letterIndex = 0;
			for (int i = 0; i < expressionImages.Length; i++)
			{
				// A slot fades in on the first line, or when the slot holds a different actor than
				// on the previous line or exists in only one of the two lines. For example, a
				// previous line of [A, B] and a current line of [A, C] fade in slot 1 only.
				bool fadeIn = false;
				if (dialogIndex > 0)
				{
					if (i >= conversation.dialogs[dialogIndex - 1].allActors.Length || i >= conversation.dialogs[dialogIndex].allActors.Length)
					{
						fadeIn = true;
					}
					else if (conversation.dialogs[dialogIndex].allActors[i] != conversation.dialogs[dialogIndex - 1].allActors[i])
					{
						fadeIn = true;
					}
				}
				else
				{
					fadeIn = true;
				}
				// Slots past this line's actor count fade out, and they must not fade back in.
				if (i >= conversation.dialogs[dialogIndex].allActors.Length)
				{
					expressionImages[i].DOFade(0f, transitionDur);
					baseImages[i].DOFade(0f, transitionDur);
					fadeIn = false;
				}
				else
				{
					if (i >= conversation.dialogs[dialogIndex].expressions.Length || conversation.dialogs[dialogIndex].expressions[i] == string.Empty)
					{
						expressionImages[i].enabled = false;
					}
					else
					{
						string key = conversation.dialogs[dialogIndex].expressions[i];
						expressionImages[i].enabled = true;
						expressionImages[i].sprite = conversation.listActor._actors[conversation.dialogs[dialogIndex].allActors[i].ToLower()]._expressions[key.ToLower()];
						expressionImages[i].transform.localPosition = conversation.listActor._actors[conversation.dialogs[dialogIndex].allActors[i].ToLower()].expressionPos;
						expressionImages[i].rectTransform.sizeDelta = conversation.listActor._actors[conversation.dialogs[dialogIndex].allActors[i].ToLower()].expressionSize;
					}
					// The base sprite comes from the actor's spriteBase at the skin index set in
					// SetConversation. A null entry falls back to the expression sprite so that
					// the slot is still drawn.
					baseImages[i].sprite = conversation.listActor._actors[conversation.dialogs[dialogIndex].allActors[i].ToLower()].spriteBase[conversation.listActor._actors[conversation.dialogs[dialogIndex].allActors[i].ToLower()].baseIndex];
					if (baseImages[i].sprite == null)
					{
						baseImages[i].sprite = expressionImages[i].sprite;
					}
					baseImages[i].transform.DOKill();
					if (conversation.dialogs[dialogIndex].actorsEffect != null && conversation.dialogs[dialogIndex].actorsEffect.Length > i && conversation.dialogs[dialogIndex].actorsEffect[i] == DialogCharacterEffect.shake)
					{
						baseImages[i].transform.DOShakePosition(1f, Vector3.right * 10f, 10, 10f);
					}
					if (conversation.dialogs[dialogIndex].talkingActors == conversation.dialogs[dialogIndex].allActors[i])
					{
						expressionImages[i].color = Color.white;
						// Moves the speaker's base image later among its siblings so it is drawn
						// over the other portraits. Listeners hear at full colour, and the others
						// are dimmed to half grey.
						baseImages[i].rectTransform.SetSiblingIndex(conversation.dialogs[dialogIndex].allActors.Length - 1);
					}
					else
					{
						expressionImages[i].color = new Color(0.5f, 0.5f, 0.5f);
					}
					// The base image copies the expression colour so both parts of a portrait
					// share one highlight.
					baseImages[i].color = expressionImages[i].color;
				}
				if (fadeIn)
				{
					// Resets alpha to 0 before tweening to 1, because the colour set above is
					// fully opaque.
					expressionImages[i].color = new Color(expressionImages[i].color.r, expressionImages[i].color.g, expressionImages[i].color.b, 0f);
					expressionImages[i].DOFade(1f, transitionDur);
					baseImages[i].color = new Color(baseImages[i].color.r, baseImages[i].color.g, baseImages[i].color.b, 0f);
					baseImages[i].DOFade(1f, transitionDur);
				}
			}
			audioSource.PlayOneShot(conversation.dialogs[dialogIndex].sfx);
			if (conversation.dialogs[dialogIndex].screenEffect == DialogScreenEffect.shake)
			{
				backgroundImage.transform.DOShakePosition(2f, 20f, 30, 90f);
			}
			if (conversation.dialogs[dialogIndex].showImage != null)
			{
				showImage.DOFade(1f, 1f);
				showImage.sprite = conversation.dialogs[dialogIndex].showImage;
			}
			else
			{
				showImage.DOFade(0f, 1f);
			}
			nameText.text = conversation.listActor._actors[conversation.dialogs[dialogIndex].talkingActors.ToLower()].name;
			messageToType = conversation.dialogs[dialogIndex].message;
			// The full text is set first and then hidden by TypingMessage's colour tags, so the
			// layout does not shift while letters appear.
			messageText.text = messageToType;
			typingCor = TypingMessage();
			StartCoroutine(typingCor);
			messageText.color = new Color(messageText.color.r, messageText.color.g, messageText.color.b, 0f);
			messageText.DOFade(1f, 0.5f);
		}
	}

	public void SwitchSkip()
	{
		skip = !skip;
		// `skipped` is never cleared here, so the analytics event reports whether skip was used at
		// any point in the conversation.
		if (skip)
		{
			skipped = true;
		}
	}

	private void FixedUpdate()
	{
		if (skip)
		{
			NextDialog();
		}
	}

	/// <summary>
	/// On each step, a transparent colour tag is wrapped around the text from letterIndex on. For
	/// "Hi" at index 1 the text becomes "H" followed by a hidden "i". The loop waits typingDelay,
	/// then keeps waiting while the dialog box is not fully visible, then strips the tags and moves
	/// one letter on.
	/// </summary>
	private IEnumerator TypingMessage()
	{
		pressButton.SetActive(false);
		while (letterIndex < messageToType.Length)
		{
			messageText.text = messageText.text.Insert(letterIndex, "<color=#ffffff00>") + "</color>";
			yield return new WaitForSeconds(typingDelay);
			// Stops typing during box fades and holds the text until the box is fully visible
			// again.
			while (dialogBox.alpha < 1f)
			{
				yield return new WaitForSeconds(0f);
			}
			messageText.text = messageText.text.Replace("<color=#ffffff00>", string.Empty).Replace("</color>", string.Empty);
			letterIndex++;
		}
		pressButton.SetActive(true);
		// Clearing this is what lets the next NextDialog call advance instead of finishing the
		// text.
		typingCor = null;
	}
}
