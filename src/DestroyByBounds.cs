/*
 * Destroys any object whose collider leaves this trigger. Player-tagged objects, inactive objects
 * and colliders 0.01 units or less wide or tall are left alone.
 */
using UnityEngine;

public class DestroyByBounds : MonoBehaviour
{
	private void OnTriggerExit2D(Collider2D other)
	{
		if (!other.CompareTag("Player") && other.gameObject.activeSelf && other.bounds.size.y > 0.01f && other.bounds.size.x > 0.01f)
		{
			Destroy(other.gameObject);
		}
	}
}
