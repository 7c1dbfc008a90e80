namespace HyperCasual.Ads
{
    /// <summary>
    /// What a rewarded ad grants, as its network reports it.
    /// </summary>
    public class AdReward
    {
        public string Label { get; }
        public float Amount { get; }

        public AdReward(string label, float amount)
        {
            Label = label;
            Amount = amount;
        }
    }
}
