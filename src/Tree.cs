/*
 * A map tree holding several model variants, of which ShowTree displays exactly one. It turns to a
 * random yaw on activation and deactivates on touching a floor or the player road.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Tree : MapObject {
    [SerializeField]
    private Vector3 initScale;
    [SerializeField]
    private List<MapModel> treeList;

    public Vector3 CurrentSize { get { return treeList[currentNum].ModelSize; } }

    private int currentNum;

    protected override void Awake() {
        base.Awake();
    }

    protected override void OnActivate() {
        var rot = 0f;
        // The integer Range(0,5) returns 0 to 4, giving one of five yaws 25 degrees apart, from 0
        // to 100.
        switch (UnityEngine.Random.Range(0,5)) {
            case 0: rot =   0f; break;
            case 1: rot =  25f; break;
            case 2: rot =  50f; break;
            case 3: rot =  75f; break;
            case 4: rot = 100f; break;
        }
        UpdateWorldRotation(Vector3.up*rot);
    }

    public void ShowTree(int num) {
        // Out-of-range numbers are clamped, e.g. 7 with three variants shows index 2.
        num = Mathf.Clamp(num, 0, treeList.Count - 1);
        this.currentNum = num;
        for(int i = 0; i < treeList.Count; ++i) {
            if(i == num) treeList[i].Show();
            else treeList[i].Hide();
        }
    }

    private void OnTriggerEnter(Collider coll) {
        if (coll.CompareTag("Floor") || coll.CompareTag("PlayerRoad")) Deactivate();
    }
}
