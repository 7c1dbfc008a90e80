/*
 * Keeps this object facing the same way as the main camera. StartBillboard aligns it at once, then
 * a coroutine copies the camera's forward each frame until isBillboard is cleared.
 */
using System.Collections;
using UnityEngine;

public class Billboard : MonoBehaviour
{
    [HideInInspector] public bool isBillboard;
    private Coroutine cor;

    public void StartBillboard()
    {
        isBillboard = true;
        Transform camera = Camera.main.transform;
        this.transform.forward = camera.forward;
        cor = StartCoroutine(Show());
    }

    private IEnumerator Show()
    {
        // The camera transform is cached once, so a later change of main camera is not followed.
        Transform cameraTrans = Camera.main.transform;

        // Clearing the flag ends the loop after the next frame's wait.
        while (isBillboard == true)
        {
            yield return null;

            this.transform.forward = cameraTrans.forward;
        }
    }
}
