/*
 * Sets up the dialog for the shelter scene when it starts. A conversation placed in the static
 * field elsewhere takes priority. Otherwise DataStorage is asked for a shelter conversation, and
 * if it reports none, the dialog system's own conversation is used. The field is then cleared, so
 * each handed-in conversation is used only once.
 */
using UnityEngine;

public class ShelterController : MonoBehaviour {
    public DialogSystem dialogSystem;
    public Sprite background;
    public static Conversation conversation;
    private void Start() {
        if (conversation == null) {
            if (!DataStorage.FindConversation(DialogTime.shelter, true)) dialogSystem.SetConversation(dialogSystem.conversation);
        } else {
            DialogSystem.instance.SetConversation(conversation);
        }
        // An empty nextScene falls back to "Main", so the dialog always has a scene to go to
        // afterward.
        if (DialogSystem.instance.conversation.nextScene == string.Empty) DialogSystem.instance.conversation.nextScene = "Main";
        conversation = null;
        // The fallback background is applied only when no sprite is set yet; white color shows it
        // unchanged.
        if (DialogSystem.instance.backgroundImage.sprite == null) {
            DialogSystem.instance.backgroundImage.sprite = background;
            DialogSystem.instance.backgroundImage.color = Color.white;
        }
        DialogSystem.instance.backgroundImage.gameObject.SetActive(true);
    }
}
