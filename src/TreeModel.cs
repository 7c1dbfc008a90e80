/*
 * Before showing, puts the environment's tree and grass materials into material slots 1 and 2 of
 * the first renderer.
 */
using UnityEngine;
using Dralavel;

public class TreeModel : MapModel {
    public override void Show() {
        var mats = MyRendererList[0].sharedMaterials;
        mats[1] = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        mats[2] = SingletonMonoBehaviour<EnvironmentManager>.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;

        base.Show();
    }
}
