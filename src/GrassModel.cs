/*
 * Gives the first renderer the environment's grass material, then shows the model.
 */
using Dralavel;
using UnityEngine;

// 草マップ。
public class GrassModel : MapModel {
    public override void Show() {
        MyRendererList[ 0 ].sharedMaterial = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.GrassMat;
        base.Show();
    }
}
