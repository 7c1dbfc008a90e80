/*
 * Only the first instance to start shows its announcement image; every instance bumps a shared
 * static counter and is destroyed after three seconds.
 */
using Dralavel;
using UnityEngine;
using UnityEngine.UI;

public class Announcementcontrol : MonoBehaviour
{
    void Start()
    {
        if (TargetTrackingCamera.announcementCount >= 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.GetComponent<Image>().enabled = true;
        }
        TargetTrackingCamera.announcementCount += 1;
        Destroy(gameObject, 3f);
    }
}
