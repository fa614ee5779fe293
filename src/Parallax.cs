/*
 * Scrolls background sprites downward at rates scaled by their weights and wraps each one by its
 * own size so it seems endless. Start records each sprite's offset from its parent. It also adds
 * child copies beside the sprite to cover the gap left by wrapping. Update moves the sprites and
 * measures their drift against the recorded offset.
 */
using UnityEngine;

[System.Serializable]
public class Background
{
    public SpriteRenderer spriteRenderer;
    public float weight;
    [HideInInspector] public Vector3 startPos;
    /// <summary>
    /// Read from world-space renderer bounds, so the sprite's scale is included.
    /// </summary>
    public float width { get { return spriteRenderer.bounds.size.x; } }
    public float height { get { return spriteRenderer.bounds.size.y; } }
    public Transform transform { get { return spriteRenderer.transform; } }
}
public class Parallax : MonoBehaviour 
{
    public Background[] bgs;
    [SerializeField] bool horizontalLoop;
    [SerializeField] bool verticalLoop = true;

    void Start()
    {
        foreach (var background in bgs)
        {
            // Stored as parent minus sprite; Update compares the same difference against it to
            // measure drift.
            background.startPos = background.transform.parent.position - background.transform.position;
            int count = 0;
            // Two copies per looping axis, giving 0, 2 or 4.
            if (horizontalLoop) count += 2;
            if (verticalLoop) count += 2;
            GameObject[] dummies = new GameObject[count];
            for (int i = 0; i < dummies.Length; i++)
            {
                dummies[i] = new GameObject();
                // As unit-scale children of the sprite, the copies inherit its scale and move with
                // it.
                dummies[i].transform.SetParent(background.spriteRenderer.transform);
                dummies[i].transform.localScale = Vector3.one;
                SpriteRenderer sr = dummies[i].AddComponent<SpriteRenderer>();
                sr.sprite = background.spriteRenderer.sprite;
                sr.sortingOrder = background.spriteRenderer.sortingOrder;
                sr.sortingLayerID = background.spriteRenderer.sortingLayerID;
                sr.color = background.spriteRenderer.color;
            }
            int j = 0;
            if (j < dummies.Length && horizontalLoop) dummies[j++].transform.position = new Vector3(background.transform.position.x + background.spriteRenderer.bounds.size.x, background.transform.position.y, background.transform.position.z);
            if (j < dummies.Length && horizontalLoop) dummies[j++].transform.position = new Vector3(background.transform.position.x - background.spriteRenderer.bounds.size.x, background.transform.position.y, background.transform.position.z);
            // Horizontal copies take the first slots, so these vertical placements get slots only
            // when verticalLoop added them.
            if (j < dummies.Length) dummies[j++].transform.position = new Vector3(background.transform.position.x, background.transform.position.y + background.spriteRenderer.bounds.size.y, background.transform.position.z);
            if (j < dummies.Length) dummies[j++].transform.position = new Vector3(background.transform.position.x, background.transform.position.y - background.spriteRenderer.bounds.size.y, background.transform.position.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Downward at 2 units per second before weight; for example, weight 0.5 gives 1 unit per
        // second.
        Vector3 distance = Vector3.down * 2 * Time.deltaTime;
        foreach (var background in bgs)
        {
            background.transform.position = new Vector3(background.transform.position.x + distance.x * background.weight, background.transform.position.y + distance.y * background.weight, background.transform.position.z);
            // Once drift passes a full height, the sprite shifts one height against it; for
            // example, height 10 and drift -10.2 move it up 10, leaving -0.2.
            if (Mathf.Abs(background.startPos.y - (background.transform.parent.position.y - background.transform.position.y)) > background.height)
                background.transform.position = new Vector3(background.transform.position.x, background.transform.position.y + background.height * -Mathf.Sign(background.startPos.y - (background.transform.parent.position.y - background.transform.position.y)), background.transform.position.z);
            if (Mathf.Abs(background.startPos.x - (background.transform.parent.position.x - background.transform.position.x)) > background.width)
                background.transform.position = new Vector3(background.transform.position.x + background.width * -Mathf.Sign(background.startPos.x - (background.transform.parent.position.x - background.transform.position.x)), background.transform.position.y, background.transform.position.z);
        }
    }
}
