/*
 * Row of page indicator dots. Prepare spawns one image per page through the spawner and resets
 * each dot's transform. UpdateState then colors the dot at the current index white and the rest
 * gray. Prepare must run first because it creates the list that UpdateState iterates.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class TabDot : uGUIParts
{
    [SerializeField]
    private Spawner spawner;

    private List<ImageParts> dotList;

    public void Prepare(int maxCount)
    {
        // Each call starts a fresh list, so UpdateState sees only the dots spawned by the latest
        // Prepare.
        dotList = new List<ImageParts>();
        for (var index = 0; index < maxCount; index++)
        {
            var newDot = spawner.Spawn().GetComponent<ImageParts>();
            var position = newDot.GetComponent<RectTransform>().anchoredPosition3D;
            // Zeroing z and resetting scale and rotation keeps each spawned dot flat in the UI
            // plane at unit size.
            position.z = 0;
            newDot.GetComponent<RectTransform>().anchoredPosition3D = position;
            newDot.transform.localScale = Vector3.one;
            newDot.transform.localRotation = Quaternion.identity;

            dotList.Add(newDot);
        }
    }

    public void UpdateState(int currentIdx)
    {
        for (int index = 0; index < dotList.Count; index++)
        {
            // An index outside the range, such as -1, leaves every dot gray.
            if (index == currentIdx)
            {
                dotList[index].ChangeColor(Color.white);
            }
            else
            {
                dotList[index].ChangeColor(Color.gray);
            }
        }
    }
}
