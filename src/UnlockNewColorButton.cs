/*
 * ShowButton starts an appeal loop that, while the button is active, scales it from 1 to 1.15 and
 * plays the kagayaki effect every 3 seconds. Stop and deactivation end the loop and reset the
 * effect position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class UnlockNewColorButton : ButtonParts {
    [SerializeField]
    private KagayakiEffect kagayakiEffect = default;

    private Coroutine appealCor = null;

    protected override void OnActivate() {
        base.OnActivate();
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();

        Stop();
    }

    public void Stop() {
        if (appealCor != null) StopCoroutine(appealCor);
        kagayakiEffect.ResetPos();
    }

    public void ShowButton(int price) {
        // Stopping first keeps a second loop from stacking when ShowButton is called again.
        Stop();
        appealCor = StartCoroutine(Appeal());
    }

    private IEnumerator Appeal() {
        yield return null;

        while (IsActive) {
            const float US = 0.6f;
            ChangeScale(Vector3.one, Vector3.one * 1.15f, US, null);

            const float KTime = 1f, KSpeed = 1.2f;
            kagayakiEffect.ShowKagayaki(new Vector2(350f, 120f), KTime, KSpeed);

            const float WaitTime = 3f;
            yield return new WaitForSeconds(WaitTime);
        }
    }
}
