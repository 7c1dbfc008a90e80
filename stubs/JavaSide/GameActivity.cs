// Stand-in for the game's Android activity (UnityPlayer.currentActivity): the Java methods the
// Oppo, Vivo and Baidu bridges call on it, each handed to that SDK's part.
namespace JavaSide
{
    public class GameActivity
    {
        public void showBanner() => OppoAdActivity.ShowBanner();
        public void initInterstitial() => OppoAdActivity.InitInterstitial();
        public void initRewardVideo() => OppoAdActivity.InitRewardVideo();
        public void showInterstitialAd() => OppoAdActivity.ShowInterstitialAd();
        public void showRewardVideoAd() => OppoAdActivity.ShowRewardVideoAd();
        public void ShowOppoPay(int amount, string productName, string productDesc, string callbackMessage)
            => OppoAdActivity.ShowOppoPay(amount, productName, productDesc, callbackMessage);
        public void ExitOppoPay() => OppoAdActivity.ExitOppoPay();

        public void exitgame() => VivoActivity.Exitgame();

        public void InitBaidupaySdk() => BaiduActivity.Log(nameof(InitBaidupaySdk));
        public void baiduGameExit() => BaiduActivity.Log(nameof(baiduGameExit));
        public void InitLogin() => BaiduActivity.Log(nameof(InitLogin));
        public void switchAccount() => BaiduActivity.Log(nameof(switchAccount));
        public void AliPay(string amount, string productName, string productDesc, string callbackMessage)
            => BaiduActivity.Pay(nameof(AliPay), amount, productName, productDesc, callbackMessage);
        public void TencentPay(string amount, string productName, string productDesc, string callbackMessage)
            => BaiduActivity.Pay(nameof(TencentPay), amount, productName, productDesc, callbackMessage);
    }
}
