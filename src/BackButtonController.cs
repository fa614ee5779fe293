/*
 * Keeps this button listed in MenuController.instance.backButtons while it is enabled: enabling
 * makes it interactable and adds it once, and clicking it removes it from that list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BackButtonController : MonoBehaviour
{
    Button backButton;
    private void Awake()
    {
        backButton = GetComponent<Button>();
        backButton.onClick.AddListener(() =>
        {
            print("back");
            MenuController.instance.backButtons.Remove(backButton);
        });
    }

    private void OnEnable()
    {
        backButton.interactable = true;
        if (!MenuController.instance.backButtons.Contains(backButton))
            MenuController.instance.backButtons.Add(backButton);
    }
}
