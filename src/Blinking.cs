/*
 * Toggles every child SpriteRenderer between fully transparent and its last visible alpha on a
 * fixed delay, using one coroutine that is created in Awake, started by DoBlinking and stopped by
 * StopBlinking, which also restores the alphas.
 */
using UnityEngine;
using System.Collections;

public class Blinking : MonoBehaviour
{
    IEnumerator blinkEnum;
    [SerializeField]
    float delay;
    SpriteRenderer[] rends;
    float[] lastAlpha;
    private void Awake()
    {
        // The same enumerator is reused, so a DoBlinking after StopBlinking resumes the loop where
        // it paused rather than starting fresh.
        blinkEnum = DoingBlinking();
        rends = GetComponentsInChildren<SpriteRenderer>();
    }

    IEnumerator DoingBlinking()
    {
        lastAlpha = new float[rends.Length];
        while(true)
        {
            for(int i = 0; i < rends.Length; i++)
            {
                if(rends[i].color.a > 0)
                {
                    lastAlpha[i] = rends[i].color.a;
                    rends[i].color = new Color(rends[i].color.r, rends[i].color.g, rends[i].color.b, 0);
                }
                else
                {
                    // A renderer already at alpha 0 gets lastAlpha back, which is 0 until it has
                    // once been seen visible, so it stays hidden.
                    rends[i].color = new Color(rends[i].color.r, rends[i].color.g, rends[i].color.b, lastAlpha[i]);
                }
            }
            yield return new WaitForSeconds(delay);
        }
    }

    public void DoBlinking(float delay)
    {
        this.delay = delay;
        StartCoroutine(blinkEnum);
    }

    public void StopBlinking()
    {
        StopCoroutine(blinkEnum);
        for (int i = 0; i < rends.Length; i++)
        {
            // Each renderer is put back to the alpha it had before it was last hidden.
            rends[i].color = new Color(rends[i].color.r, rends[i].color.g, rends[i].color.b, lastAlpha[i]);
        }
    }
}
