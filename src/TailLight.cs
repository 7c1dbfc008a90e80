/*
 * Shows or hides every child sprite of a light group together and places the group in local space.
 */
using UnityEngine;

public class TailLight : MonoBehaviour
{
    // ==================== Fields ====================

    private SpriteRenderer[] lights;

    // ==================== Methods ====================

    private void Awake()
    {
        // This list is cached once, so sprites added later are not toggled, and UpdateState needs
        // Awake to have run.
        lights = GetComponentsInChildren<SpriteRenderer>();
    }

    public void UpdatePosition(Vector3 newPos)
    {
        transform.localPosition = newPos;
    }

    public void UpdateState(bool isShow)
    {
        for (int index = 0; index < lights.Length; index++)
        {
            lights[index].enabled = isShow;
        }
    }
}
