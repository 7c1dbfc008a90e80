/*
 * Builds an obstacle house. It gives the house a random uniform scale and then instantiates its
 * prefab as a child named Model. The child gets the Obstacle tag and layer, a trigger BoxCollider
 * and a MapModel.
 */
using Dralavel;
using UnityEngine;

// 家。
// 障害物。
public class House : MapObject {
    //--------------------------------------
    [ SerializeField ] private Vector3 initScale = Vector3.zero;
    protected override void Awake() {
        base.Awake();
        // Every axis uses the average of the serialized scale. For example, (1, 2, 3) averages 2
        // and becomes a uniform scale between 1.4 and 2.
        float sum = ( initScale.x + initScale.y + initScale.z ) / 3;
        initScale = Vector3.one * ( sum * Mathf.Lerp( 0.7f, 1f, Random.value ) );

        UpdateModel();
    }

    //--------------------------------------
    [ SerializeField ] private GameObject prefab = null;
    private void UpdateModel() {
        GameObject model = Instantiate( prefab );
        model.name = "Model";
        model.tag = "Obstacle";
        model.layer = LayerMask.NameToLayer( "Obstacle" );
        model.transform.SetParent( transform );
        model.transform.localScale = initScale;
        // Sets a world rotation, so the parent's rotation does not carry into the model.
        model.transform.rotation = Quaternion.Euler( 0f, -90f, 0f );

        BoxCollider col = model.AddComponent<BoxCollider>();
        Vector3 size = col.size;
        // The box fitted by AddComponent is narrowed by 0.01 on its x axis.
        size.x -= 0.01f;
        col.size = size;
        col.isTrigger = true;
        model.AddComponent<MapModel>();
    }
}
