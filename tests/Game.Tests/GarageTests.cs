/*
 * Plays into the garage from the level 2 title and checks its flows: the random car unlock with
 * its rising price, picking cars and colours, the ad videos for coins and colours, the skin shop
 * and achievement items. The helpers share one path: AtLevel2 clears level 1, InGarage opens the
 * garage, and the car, shop item and Tap helpers read or touch live scene objects that a click by
 * name cannot single out. Coins are raised with MoneyManager.Earn to hit exact prices, and Restart
 * checks what was saved.
 */
using System.Linq;
using Dralavel;
using Dralavel.Skin;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class GarageTests
    {
        /// <summary>
        /// Plays level 1 through and goes on: the title of level 2, where the garage button shows,
        /// with the coins of level 1 kept (fewer than any price).
        /// </summary>
        static Session AtLevel2(Session game = null)
        {
            // A passed-in session is used as it is, so a test can run steps on level 1 first.
            game ??= new Session();
            // A seven-second hold reaches level 1's goal; the later waits let the clear panel and
            // then the level 2 title come up.
            game.Run("wait 1", "press", "wait 7", "release", "wait 1", "click NextLevelButton", "wait 2");
            return game;
        }

        static Session InGarage(Session game)
        {
            // The first second lets the title settle before the tap, the last lets the garage
            // open.
            game.Run("wait 1", "click GarageButton", "wait 1");
            return game;
        }

        /// <summary>
        /// Found even when inactive; skin names read model, colour index, then (Clone), as in
        /// Sedan0(Clone).
        /// </summary>
        static string PlayerCar => Object.FindObjectOfType<PlayerModel>(true).MyCarSkin.name;

        /// <summary>
        /// The first CarSkin under the showroom is the car on display.
        /// </summary>
        static string ShowRoomCar => Object.FindObjectOfType<ShowRoom>().GetComponentInChildren<CarSkin>().name;

        /// <summary>
        /// Ordered by skin id, so index 0 is the starting Sedan.
        /// </summary>
        static CarItem[] Cars => Object.FindObjectsOfType<CarItem>().OrderBy(c => c.MySkinInfo.id).ToArray();

        /// <summary>
        /// Single throws unless exactly one item, active or not, matches the shop and order, which
        /// fails the test.
        /// </summary>
        static SkinItem ShopItem(ShopType shop, int order) =>
            Object.FindObjectsOfType<SkinItem>(true).Single(i => i.MyShopType == shop && i.Order == order);

        /// <summary>A tap on an object found by its component, as the host's click taps one by name.</summary>
        static void Tap(Session game, Component target)
        {
            // Click reports false when the object can't be reached, as behind an open window, and
            // the assert fails; the wait lets the tap take effect.
            Assert.True(EventSystem.Click(target.gameObject));
            game.Run("wait 0.5");
        }

        [Fact]
        public void TheTitlesGarageButtonCountsTheCarsAndOpensTheGarage()
        {
            var game = new Session();
            // On the level 1 title the garage button is not active yet.
            Assert.Contains("no active object named GarageButton", game.Run("wait 1", "click GarageButton"));

            AtLevel2(game);
            // Only the starting car of six is unlocked.
            Assert.Contains("text GarageRateText: 1 / 6", game.Screen());

            var screen = game.Run("click GarageButton", "wait 1", "screen");
            Assert.Contains("panels: Shop", screen);
            Assert.Contains("text UnlockRandomPrice: 100", screen);
            // In id order, only the first car, id 0, is unlocked.
            Assert.Equal(new[] { true, false, false, false, false, false }, Cars.Select(c => c.IsUnlocked));
            // Two dots under the tab marker mean two pages of cars.
            Assert.Equal(2, Object.FindObjectOfType<TabDot>().GetComponentsInChildren<ImageParts>().Length);
            Assert.Equal("Sedan0(Clone)", ShowRoomCar);
        }

        [Fact]
        public void ADragEndingPastTheLastPageSnapsBackToIt()
        {
            var game = InGarage(AtLevel2());
            var pages = Object.FindObjectOfType<ScrollSnap>();
            // An elastic overscroll past the second and last page.
            pages.horizontalNormalizedPosition = 1.6f;
            pages.OnEndDrag(new PointerEventData(EventSystem.current));
            game.Run("wait 1");
            // The snap lands on page index 1, the last, and settles at position 1 to two decimals.
            Assert.Equal(1, pages.hIndex);
            Assert.Equal(1f, pages.horizontalNormalizedPosition, 2);
        }

        [Fact]
        public void RandomUnlockSpendsThePriceUnlocksACarAndRaisesThePrice()
        {
            var game = InGarage(AtLevel2());
            var coins = MoneyManager.Instance.CurrentAmount;
            // Level 1's coins are below the first price of 100, so the first tap must spend and
            // unlock nothing.
            Assert.InRange(coins, 1, 99);
            game.Run("click UnlockRandomButton", "wait 1");
            Assert.Equal(coins, MoneyManager.Instance.CurrentAmount);
            Assert.Single(Cars, c => c.IsUnlocked);

            // With 150 more, one unlock at 100 leaves the coins plus 50, and the price then reads
            // 200.
            MoneyManager.Instance.Earn(150);
            var screen = game.Run("click UnlockRandomButton", "wait 1", "screen");
            Assert.Contains($"coins: {coins + 50}", screen);
            Assert.Contains("text UnlockRandomPrice: 200", screen);
            // The new car is the unlocked one besides id 0; it becomes the player's car and the
            // showroom car in colour 0.
            var unlocked = Cars.Single(c => c.IsUnlocked && c.MySkinInfo.id != 0).MySkinInfo.name;
            Assert.Equal(unlocked + "0(Clone)", PlayerCar);
            Assert.Equal(unlocked + "0(Clone)", ShowRoomCar);

            // Back on the title the counter reads 2 of 6.
            Assert.Contains("text GarageRateText: 2 / 6", game.Run("click GarageBackButton", "wait 1", "screen"));
        }

        [Fact]
        public void EveryCarUnlocksOnceAtRisingPricesThenATapCostsNothing()
        {
            var game = InGarage(AtLevel2());
            var coins = MoneyManager.Instance.CurrentAmount;
            // 1500 is exactly 100 + 200 + 300 + 400 + 500, the five prices in turn, so the coins
            // end where they started.
            MoneyManager.Instance.Earn(1500);
            for (int unlocks = 1; unlocks <= 5; unlocks++)
            {
                var screen = game.Run("click UnlockRandomButton", "wait 1", "screen");
                Assert.Equal(unlocks + 1, Cars.Count(c => c.IsUnlocked));
                // After n unlocks the price reads (n + 1) × 100: 200 after the first, 600 after
                // the fifth.
                Assert.Contains("text UnlockRandomPrice: " + (unlocks + 1) * 100, screen);
            }
            Assert.Equal(coins, MoneyManager.Instance.CurrentAmount);

            MoneyManager.Instance.Earn(600);
            // With every car unlocked a tap spends nothing, so the 600 stays.
            game.Run("click UnlockRandomButton", "wait 1");
            Assert.Equal(coins + 600, MoneyManager.Instance.CurrentAmount);

            var restarted = game.Restart();
            // The restarted title counts all 6 cars and the garage still shows the last price,
            // 600.
            Assert.Contains("text GarageRateText: 6 / 6", restarted.Screen());
            Assert.Contains("text UnlockRandomPrice: 600", InGarage(restarted).Run("screen"));
        }

        [Fact]
        public void PickingAnUnlockedCarMakesItThePlayersCarAcrossARestart()
        {
            var game = InGarage(AtLevel2());
            // Exactly the first price, 100, buys one random unlock.
            MoneyManager.Instance.Earn(100);
            game.Run("click UnlockRandomButton", "wait 1");
            var picked = Cars.Single(c => c.IsUnlocked && c.MySkinInfo.id != 0);

            // The trailing 0 picks the first of the objects sharing that name, here the Sedan's
            // item.
            game.Run("click CarItem(Clone) 0", "wait 0.5");
            Assert.Equal("Sedan0(Clone)", PlayerCar);
            Assert.Equal("Sedan0(Clone)", ShowRoomCar);
            // Tapping a locked car leaves the player's car unchanged.
            Tap(game, Cars.First(c => !c.IsUnlocked));
            Assert.Equal("Sedan0(Clone)", PlayerCar);
            Tap(game, picked);
            Assert.Equal(picked.MySkinInfo.name + "0(Clone)", PlayerCar);

            var name = picked.MySkinInfo.name;
            // The pick is saved: it is still the player's car after a restart.
            game.Restart().Run("wait 1");
            Assert.Equal(name + "0(Clone)", PlayerCar);
        }

        [Fact]
        public void TheCoinVideoGivesAHundredSavedCoins()
        {
            var game = InGarage(AtLevel2());
            var coins = MoneyManager.Instance.CurrentAmount;
            // The video pays 100 coins, logged as a fully watched AddCoin reward, shown on the
            // garage counter and kept across a restart.
            var screen = game.Run("click MoreCoinButton", "wait 2", "screen");
            Assert.True(game.Logged("ad_reward_end(ad_key=AddCoin, ad_watch_all=True)"));
            Assert.Contains($"text GarageCoinText: {coins + 100}", screen);
            Assert.Contains($"coins: {coins + 100}", game.Restart().Run("wait 1", "screen"));
        }

        [Fact]
        public void TheNewColourVideoReloadsIntoTheGarageWithTheNextColourUnlocked()
        {
            var game = InGarage(AtLevel2());
            // Four seconds let the video end and the game come back into the garage, where the
            // player's and showroom cars both switch to colour 1.
            var screen = game.Run("click NewColorButton", "wait 4", "screen");
            Assert.True(game.Logged("ad_reward_end(ad_key=NewColor, ad_watch_all=True)"));
            Assert.Contains("panels: Shop", screen);
            Assert.Equal("Sedan1(Clone)", PlayerCar);
            Assert.Equal("Sedan1(Clone)", ShowRoomCar);

            // Colour button 0 goes back to colour 0, while button 2, a colour not yet unlocked,
            // changes nothing.
            game.Run("click ColorChangeButton(Clone) 0", "wait 0.5");
            Assert.Equal("Sedan0(Clone)", PlayerCar);
            game.Run("click ColorChangeButton(Clone) 2", "wait 0.5");
            Assert.Equal("Sedan0(Clone)", PlayerCar);

            // A second video unlocks colour 2, after which the button's label no longer shows.
            screen = game.Run("click NewColorButton", "wait 4", "screen");
            Assert.Equal("Sedan2(Clone)", PlayerCar);
            Assert.DoesNotContain("NewColorButtonLabel", screen);

            // A restart opens on the title with colour 2 still the player's car.
            var restarted = game.Restart().Run("wait 1", "screen");
            Assert.Contains("panels: Game, Title", restarted);
            Assert.Equal("Sedan2(Clone)", PlayerCar);
        }

        [Fact]
        public void TheSkinShopSellsAnItemOnlyForEnoughCoinsAndTheItemUsedIsThePlayersCar()
        {
            var game = InGarage(AtLevel2());
            var coins = MoneyManager.Instance.CurrentAmount;
            // One of three skins is owned at first, and Skin2 items stay inactive while the Skin
            // tab is shown.
            Assert.Contains("text SkinCollectedText: 1/3", game.Screen());
            Assert.False(ShopItem(ShopType.Skin2, 0).gameObject.activeInHierarchy);

            // Tapping skin item 1 opens the purchase window at a price of 300.
            var screen = game.Run("click SkinItem(Clone) 1", "wait 0.5", "screen");
            Assert.Contains("text PurchaseMessage: Do you want to buy new skin?", screen);
            Assert.Contains("text PurchasePrice: 300", screen);
            // The purchase window covers the items.
            Assert.Contains("SkinItem(Clone) 0 is not reachable", game.Run("click SkinItem(Clone) 0"));
            // Without 300 coins the purchase shows a warning and closes the window, and the item
            // stays locked.
            screen = game.Run("click PurchaseButton", "wait 0.5", "screen");
            Assert.Contains("text WarningMessage: Not enough star.", screen);
            Assert.DoesNotContain("PurchaseMessage", screen);
            Assert.False(ShopItem(ShopType.Skin, 1).IsUnlocked);

            Assert.DoesNotContain("WarningMessage", game.Run("click WarningOkButton", "wait 0.5", "screen"));
            // With 300 more the purchase spends exactly that, bringing the coins back to where
            // they were.
            MoneyManager.Instance.Earn(300);
            Tap(game, ShopItem(ShopType.Skin, 1));
            screen = game.Run("click PurchaseButton", "wait 0.5", "screen");
            Assert.Contains($"coins: {coins}", screen);
            Assert.Contains("text SkinCollectedText: 2/3", screen);
            Assert.DoesNotContain("PurchaseMessage", screen);
            Assert.True(ShopItem(ShopType.Skin, 1).IsUnlocked);
            // The purchase is logged with its shop type and item name, and the bought skin becomes
            // the player's car.
            Assert.True(game.Logged("purchased_item(shop_type=skin, item_name=0_RedCar)"));
            Assert.Equal("Sedan1(Clone)", PlayerCar);

            // After a restart the garage keeps 2/3 and the bought skin; tapping item 0 switches
            // back to Sedan0.
            Assert.Contains("text SkinCollectedText: 2/3", InGarage(game = game.Restart()).Run("screen"));
            Assert.Equal("Sedan1(Clone)", PlayerCar);
            Tap(game, ShopItem(ShopType.Skin, 0));
            Assert.Equal("Sedan0(Clone)", PlayerCar);
        }

        [Fact]
        public void AnAchievementItemUnlocksFromTheCountsEarnedInPlayAndIsOffered()
        {
            // Level 1 makes three near misses and blows up one car, the tenth, and a train.
            var game = new Session();
            // Starting the saved count at 9 makes level 1's blow-up the tenth, the count this
            // achievement asks for.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("BlowUpCarCount", 9);
            AtLevel2(game);

            var screen = InGarage(game).Run("screen");
            // Entering the garage shows a notice for the earned achievement skin.
            Assert.Contains("panels: Shop, NewSkinNotify", screen);
            Assert.Contains("text NewSkinDescription: Blow up 10 cars.", screen);
            Assert.Contains("text Skin2CollectedText: 1/3", screen);

            // The notice's use button closes it, selects Skin2 item 1 and makes it the player's
            // car.
            Assert.DoesNotContain("NewSkinNotify", game.Run("click NewSkinUseButton", "wait 0.5", "screen"));
            Assert.Same(ShopItem(ShopType.Skin2, 1), ShopManager.Instance.GetShop(ShopType.Skin2).CurrentSelectItem);
            Assert.Equal("Truck2(Clone)", PlayerCar);

            game.Run("click Skin2Tab", "wait 0.5");
            // The Skin2 tab hides the Skin items.
            Assert.False(ShopItem(ShopType.Skin, 0).gameObject.activeInHierarchy);
            Tap(game, ShopItem(ShopType.Skin2, 2));
            screen = game.Screen();
            // An achievement item not yet earned shows its goal and the progress so far, 3 of 30
            // near misses from level 1, with no purchase button.
            Assert.Contains("text PurchaseMessage: Make 30 near misses.", screen);
            Assert.Contains("text PurchaseGaugeText: 3/30", screen);
            // The train count is saved as well.
            Assert.Equal(1, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt("BlowUpTrainCount", 0));
            Assert.Contains("no active object named PurchaseButton", game.Run("click PurchaseButton"));

            game.Run("click PurchaseCancelButton", "click GarageBackButton", "wait 1");
            // The notice shows once: neither reopening the garage nor a restart brings it back.
            Assert.DoesNotContain("NewSkinNotify", InGarage(game).Run("screen"));
            Assert.DoesNotContain("NewSkinNotify", InGarage(game.Restart()).Run("screen"));
        }
    }
}
