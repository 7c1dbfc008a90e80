/*
 * Base for gimmicks, with empty hooks for floor preparation, obstacle spawns and deactivation.
 */
using UnityEngine;

public abstract class BaseGimmick : MonoBehaviour
{

    public virtual void Prepare(BaseFloor myFloor) { }

    public virtual void OnSpawnObstacle(Obstacle obs) { }

    public virtual void Deactivate() { }
}
