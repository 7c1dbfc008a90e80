/*
 * Before showing, puts the environment's grass material into the second slot of the first renderer
 * and keeps the renderer's other material slots.
 */
using UnityEngine;

// 草と岩を同時に表示。
public class GrassAndStoneModel : Dralavel.MapModel {
    public override void Show() {
        // The array is edited and assigned back because the renderer only takes the change when
        // sharedMaterials is set.
        Material[] materials = MyRendererList[ 0 ].sharedMaterials;
        materials[ 1 ] = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.GrassMat;
        MyRendererList[ 0 ].sharedMaterials = materials;
        base.Show();
    }
}
