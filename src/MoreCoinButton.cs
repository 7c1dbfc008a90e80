/*
 * Price button that pulses to draw attention. ShowButton sets the price text, cancels any earlier
 * loop and starts Appeal. Every 3 seconds, Appeal scales the button from 1 to 1.15 over 0.6
 * seconds and runs a full-width highlight sweep. Deactivation stops the loop and resets the
 * highlight.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

public class MoreCoinButton : ButtonParts
{
    [SerializeField]
    private KagayakiEffect kagayakiEffect;
    [SerializeField]
    private TextParts priceText;

    private Coroutine appealCor;
    public int MyPrice { get; private set; }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        Stop();
    }

    public void Stop()
    {
        // Stops the loop and puts the highlight back at its start, so a sweep that was cut short
        // is also reset.
        if (appealCor != null) { StopCoroutine(appealCor); }
        kagayakiEffect.ResetPos();
    }

    public void ShowButton(int price)
    {
        MyPrice = price;
        priceText.UpdateText(MyPrice + string.Empty);
        Stop();
        appealCor = StartCoroutine(Appeal());
    }

    private IEnumerator Appeal()
    {
        // Waits one frame before the first IsActive check. The loop ends at the first check after
        // the button stops being active.
        yield return null;
        while (IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f, null);
            kagayakiEffect.ShowKagayaki(new Vector2(350f, 120f), 1f);
            yield return new WaitForSeconds(3f);
        }
    }
}
