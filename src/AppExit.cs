/*
 * Polls keys each frame to call the exit routine, and keeps two flags that follow the pause and
 * focus messages.
 */
using UnityEngine;

public class AppExit : MonoBehaviour
{
    private bool isPause = false;
    private bool isFocus = false;

    void OnEnable()
    {
    }

    void Update()
    {
        // Any of these keys asks the store SDK to exit, once per press.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.F12))
        {
            VivoAdAndroid.ExitvivoPay();
            Debug.Log("KeyCode.Escape事件");
        }

    }

    /// <summary>
    /// A second pause while isPause is already set also raises isFocus.
    /// </summary>
    void OnApplicationPause()
    {
        if (isPause)
        {
            isFocus = true;
        }

        isPause = true;
    }

    void OnApplicationQuit()
    {
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Cycle: a pause sets isPause, the next focus call sets isFocus, and the focus call after that
    /// clears both.
    /// </summary>
    void OnApplicationFocus()
    {
        if (isFocus)
        {
            isPause = false;
            isFocus = false;
        }

        if (isPause)
        {
            isFocus = true;
        }
    }
}
