/*
 * A level as an asset: an ordered list of floors, each giving its line type, slope and horizontal
 * angles, step, gimmick and three free parameters, with MaxFloorCount being the list's length.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create LevelTable", fileName = "LevelTable")]
public class LevelTable : ScriptableObject {
    [System.Serializable]
    public class Floor {
        public LineType lineType;
        public int slopeAngle;
        public int horizontalAngle;
        public float step;
        public BaseGimmick myGimmick;
        public int freeParam1;
        public int freeParam2;
        public float freeParam3;

        public Floor() { }

        public Floor(LineType type) {
            lineType = type;
        }
    }

    public List<Floor> floorList = new List<Floor>();

    public int MaxFloorCount => floorList.Count;
}
