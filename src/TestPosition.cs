using UnityEngine;

public class TestPosition : MonoBehaviour {
    public Vector3 pos;
	// Use this for initialization
	void Start () {
		
	}
	
    /// <summary>
    /// Copies the local position into pos whenever the component is edited in the editor.
    /// </summary>
    void OnValidate()
    {
        pos = transform.localPosition;
    }
}
