/*
 * Shows the player's current money as plain digits. It refreshes whenever the money manager
 * reports a new amount, and it rereads the amount each time the text is activated.
 */
using UnityEngine;
using Dralavel;

public class CurrentCoinText : TextParts
{
    protected override void Awake()
    {
        base.Awake();

        // Subscription lasts from Awake onward and is never removed here.
        SingletonMonoBehaviour<MoneyManager>.Instance.onUpdateAmountAction += (long amount) =>
        {
            UpdateAmount(amount);
        };
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        long amount = SingletonMonoBehaviour<MoneyManager>.Instance.CurrentAmount;
        // Concatenating with an empty string turns the number into its decimal text.
        UpdateText(amount + string.Empty);
    }

    /// <summary>
    /// 所持金表示
    /// </summary>
    private void UpdateAmount(long current)
    {
        UpdateText(current + string.Empty);
    }
}
