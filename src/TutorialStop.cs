/*
 * A tutorial road that shortens itself to 0.8 of its length on activation. Once placed, it sets
 * its side road to speed rate 1.5 with spawns every 0.5 to 0.8 s. On release, it deactivates
 * obstacles in its area whose viewport x lies outside -0.1 to 1.1, and slows spawning to every 3.5
 * to 5 s.
 */
using System;
using System.Linq;
using UnityEngine;
using static Dralavel.ObjectSearcher;

public class TutorialStop : AirSpace {
    public bool IsReleased { get; set; } = false;

    protected override void Awake() {
        base.Awake();

        IsReleased = false;
    }

    public void OnRelease() {
        IsReleased = true;

        // Searches a box 1.2 times the road length, 5 high and one road width deep.
        var obstacles = GetObject(Form.Box, MyWorldPos, new Vector3(roadLength*1.2f, 5f, roadWidth), LayerMask.GetMask("Obstacle"))
        .Select(n=>n.GetComponent<Dralavel.MapModel>().MapObj).ToList();

        for (int i = 0; i < obstacles.Count; ++i) {
            var pos = Camera.main.WorldToViewportPoint(obstacles[i].MyWorldPos);
            if(pos.x < -0.1f || 1.1f < pos.x) obstacles[i].Deactivate();
        }

        (mySide as SideRoad).UpdateSpawnInterval(()=>UnityEngine.Random.Range(3.5f, 5f));
    }

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);
        (mySide as SideRoad).UpdateSpeedRate(1.5f);
        (mySide as SideRoad).UpdateSpawnInterval(()=>UnityEngine.Random.Range(0.5f, 0.8f));
    }

    protected override void OnActivate() {
        roadLength *= 0.8f;
    }
}
