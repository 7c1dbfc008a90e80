/*
 * A button that may only be active while the linked unlock button can be used on view. While
 * active, it runs a repeating appeal loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dralavel;

public class TransSkinButton : ButtonParts {
    [SerializeField]
    private KagayakiEffect kagayakiEffect = default;
    [SerializeField]
    private UnlockRandomButton unlockRundomButton = default;

    private Coroutine appealCor = null;

    protected override bool CanActivate() => unlockRundomButton.CanUseOnView();

    protected override void OnActivate() {
        base.OnActivate();

        // Stopping any earlier loop first keeps two appeal coroutines from running at once after
        // repeated activation.
        Stop();
        appealCor = StartCoroutine(Appeal());
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();

        Stop();
    }

    private void Stop() {
        if(appealCor != null) StopCoroutine(appealCor);
    }

    /// <summary>
    /// After 0.5 s, and then every 3 s while IsActive holds, scales the button from 1 to 1.15 over
    /// 0.6 and plays the kagayaki effect at 350x120.
    /// </summary>
    private IEnumerator Appeal() {
        const float waitTime = 0.5f;
        yield return new WaitForSeconds(waitTime);

        while (IsActive) {
            const float US = 0.6f;
            ChangeScale(Vector3.one, Vector3.one*1.15f, US, null);

            const float KTime = 1f, KSpeed = 1.2f;
            kagayakiEffect.ShowKagayaki(new Vector2(350f, 120f), KTime, KSpeed);

            const float WaitTime = 3f;
            yield return new WaitForSeconds(WaitTime);
        }
    }
}
