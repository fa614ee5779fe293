/*
 * Reveals the children in random order: on enable it hides them all, then a coroutine turns them
 * on one at a time, waiting delay seconds after each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomActivateChild : MonoBehaviour
{
    [SerializeField]
    float delay = 0.1f;


    private void OnEnable()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
       
        StartCoroutine(Enabling());

    }

    IEnumerator Enabling()
    {
        List<GameObject> disabledChild = new List<GameObject>();

        for (int i = 0; i < transform.childCount; i++)
        {
            disabledChild.Add(transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            // Each pass picks and removes a random remaining child, so every child is shown
            // exactly once while the child count stays the same.
            int rand = Random.Range(0, disabledChild.Count);
            disabledChild[rand].gameObject.SetActive(true);
            disabledChild.RemoveAt(rand);
            yield return new WaitForSeconds(delay);
        }
    }
}
