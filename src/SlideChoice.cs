using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// A horizontal carousel. index selects one child of the grid. Each frame the grid's anchored
/// position moves toward that child's column, measured from its starting position, at speed times
/// 100 units per second.
/// </summary>
public class SlideChoice : MonoBehaviour {
    [HideInInspector]
    public int index;
    private RectTransform trans;
    private Vector3 offset;
    public GridLayoutGroup slideLayout;
    public System.Action onSlide;
    public float speed = 10f;
    private void Start() {
        trans = slideLayout.GetComponent<RectTransform>();
        offset = trans.anchoredPosition;
        // The saved lastMap is added to the current index, which starts at 0 unless set otherwise,
        // so the saved map becomes the starting slide.
        MoveSlide(DataStorage.instance.currentData.lastMap);
    }
    public void MoveSlide(int x) {
        // The move is relative and clamped to the children, so index 0 with 3 children and x 5
        // gives 2. onSlide fires even when clamping leaves the index unchanged.
        index = Mathf.Clamp(index + x, 0, trans.childCount - 1);
        if (onSlide != null) onSlide();
    }
    void Update() {
        // Each index step shifts the grid left by one cell width plus spacing.
        Vector3 newPos = Vector3.right * -(slideLayout.cellSize.x + slideLayout.spacing.x) * index;
        trans.anchoredPosition = Vector3.MoveTowards(trans.anchoredPosition, newPos + offset, Time.deltaTime * 100f * speed);
    }
}
