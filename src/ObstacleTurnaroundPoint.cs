/*
 * A trigger that switches an entering obstacle to waypoint following at a start point, or back to
 * straight driving at an end point.
 */
using Dralavel;
using UnityEngine;

public class ObstacleTurnaroundPoint : MonoBehaviour
{
    [SerializeField] private bool isStart = true;
    private Vector3[] wayPoints = default;

    public void Init(Vector3[] wayPoints)
    {
        this.wayPoints = wayPoints;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Obstacle") == false) return;
        // Expects the collider to carry a MapModel whose MapObj is an Obstacle.
        var obstacle = (Obstacle)col.GetComponent<MapModel>().MapObj;
        if (isStart == false)
        {
            obstacle.IsKinematic = true;
            return;
        }
        obstacle.IsKinematic = false;
        obstacle.WayPointMover.Init(wayPoints);
    }
}
