/*
 * Runs a purchase button whose price rises with each paid use: the price is basePrice times the
 * use count, capped at 600, and the count is saved encrypted in PlayerPrefs. Awake loads the
 * count. OnActivate recomputes and shows the price, then calls UpdateState, which either enables
 * the button and starts a repeating pulse-and-glow coroutine when the money is enough, or disables
 * it and shows the guard image. OnPaid only advances the count and refreshes the price text, so
 * the caller must call UpdateState itself to re-check affordability.
 */
using HyperCasual.IOUtility;
using Dralavel;
using System.Collections;
using UnityEngine;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

public class UnlockRandomButton : ButtonParts
{
    [SerializeField] private TextParts priceText;
    [SerializeField] private KagayakiEffect kagayakiEffect;
    [SerializeField] private ImageParts guardImage;

    [SerializeField] private int price = 100;

    private int basePrice = 100;

    private int useCount = 0;
    public int CurrentPrice { get; private set; }

    private const string key = "CountOfRandomUnlock";

    private Coroutine appealCor;

    protected override void Awake()
    {
        base.Awake();
        // A default of 1 makes the first use cost basePrice: a count of 3 gives 300, and a count
        // of 7 gives 700, which is clamped to 600.
        useCount = PlayerPrefs.LoadEncryptedInt(key, 1);
        CurrentPrice = basePrice * useCount;

        if (CurrentPrice > 600)
        {
            CurrentPrice = 600;
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        CurrentPrice = basePrice * useCount;

        if (CurrentPrice > 600)
        {
            CurrentPrice = 600;
        }

        // The text is refreshed here as well as in OnPaid, so an activation always shows the price
        // that matches the saved count.
        priceText.UpdateText($"{CurrentPrice}");

        UpdateState();
    }

    public void UpdateState()
    {
        if (CanUse())
        {
            // Stopping first keeps repeated UpdateState calls from leaving two Appeal loops
            // running at once.
            Stop();
            appealCor = StartCoroutine(Appeal());
            UpdateRaycastTarget(true);
            guardImage.Hide();
        }
        else
        {
            Stop();
            // Resets the scale because a stopped Appeal pulse may have left the button partly
            // enlarged.
            ChangeScale(Vector3.one);
            UpdateRaycastTarget(false);
            guardImage.Show();
        }
    }

    private bool CanUse()
    {
        return MoneyManager.Instance.IsEnoughMoney(CurrentPrice);
    }

    public bool CanUseOnView()
    {
        return MoneyManager.Instance.IsEnoughMoneyOnView(CurrentPrice);
    }

    public void OnPaid()
    {
        useCount++;
        // The count is saved before the price is recomputed, so the next Awake picks up the raised
        // price.
        PlayerPrefs.SaveEncryptedInt(key, useCount);

        CurrentPrice = basePrice * useCount;

        if (CurrentPrice > 600)
        {
            CurrentPrice = 600;
        }

        priceText.UpdateText($"{CurrentPrice}");
    }

    public void Stop()
    {
        // appealCor is not cleared, so a later Stop calls StopCoroutine again on the same handle.
        if (appealCor != null) StopCoroutine(appealCor);
    }

    private IEnumerator Appeal()
    {
        // Waits 1.5 s before the first pulse, then pulses to 1.15 times its size and glows every 3
        // s for as long as IsActive holds.
        yield return new WaitForSeconds(1.5f);

        while (IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f, null);
            kagayakiEffect.ShowKagayaki(new Vector2(400, 120), 1.0f, 1.2f);
            yield return new WaitForSeconds(3.0f);
        }
    }
}
