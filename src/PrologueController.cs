/*
 * Plays the prologue conversation and ties scene transitions to dialog steps: steps 5, 7 and 9
 * start the people, background and spirit transitions. The last step starts the guardian
 * transition and, four seconds later, loads the Shelter scene with a conversation picked by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PrologueController : MonoBehaviour
{
    public Transition[] people;
    public Transition darkBG;
    public Transition astralSpirits;
    public Conversation conversation;
    public Transition guardianGirls;

    // Start is called before the first frame update
    void Start()
    {
        // Added beside the handlers already on the dialog system; OnDestroy removes it again.
        DialogSystem.instance.onNextDialog += OnNextDialog;
        DialogSystem.instance.SetConversation(conversation);
    }

    public void OnNextDialog(int dialogIndex, bool lastDialog)
    {
        print("prolog");
        switch (dialogIndex)
        {
            case 4:
                break;
            case 5:
                people[0].StartTransition();
                darkBG.StartTransition();
                astralSpirits.StartTransition();
                break;

            case 7:
                people[1].StartTransition();
                break;

            case 9:
                people[2].StartTransition();
                break;
        }

        if (lastDialog)
        {
            guardianGirls.StartTransition();
            StartCoroutine(DelayShowLogo());
        }
    }

    
    private void OnDestroy()
    {
        // Takes the handler off the singleton dialog system so that it is not called on this
        // destroyed object.
        DialogSystem.instance.onNextDialog -= OnNextDialog;
    }

    IEnumerator DelayShowLogo()
    {
        yield return new WaitForSeconds(4);
        // The name match ignores case; if nothing matches, Array.Find gives null.
        ShelterController.conversation = Array.Find(DataStorage.instance.allConversations, (Conversation a) => string.Compare(a.name, "Conversation 1-3 Shelter b", true) == 0);
        UIFunctions.GoToScene2("Shelter");
        
    }
}
