/*
 * Before showing, puts the environment's tree and grass materials into material slots 2 and 3 of
 * the first renderer.
 */
using UnityEngine;
using Dralavel;

public class TreeStoneModel : MapModel {
    public override void Show() {
        var mats = MyRendererList[0].sharedMaterials;
        mats[2] = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        mats[3] = SingletonMonoBehaviour<EnvironmentManager>.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;

        base.Show();
    }
}
