/*
 * Builds the garage's data assets and UI templates and keeps them in static properties for the
 * rest of the scene-building code. BuildGarage turns a table of six cars and their colours into
 * one car skin prefab per colour and groups them into the skin table. It then makes two
 * achievements and two shop tables whose items point into those skins by fixed indices, and it
 * ends by building the UI prefabs. The order matters: the shop tables read the skin list, and two
 * Skin2 items hold the achievements made just before them. Shop items and the blank placeholder
 * sprites come from shared helpers at the end.
 */
using System.Collections.Generic;
using Dralavel;
using Dralavel.Skin;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
    public static partial class Project
    {
        /// <summary>The garage's cars (GroupType.Skin), each a list of CarSkin prefabs, one per colour.</summary>
        public static SkinTable SkinTable { get; private set; }
        /// <summary>The skin shop's two tabs (ShopType.Skin and Skin2).</summary>
        public static ShopTable SkinShopTable { get; private set; }
        public static ShopTable Skin2ShopTable { get; private set; }
        /// <summary>The achievements of the Skin2 shop's items: counts saved under "BlowUpCarCount" and "NearMissCount".</summary>
        public static Achievement BlowUpCarAchievement { get; private set; }
        public static Achievement NearMissAchievement { get; private set; }

        /// <summary>
        /// These UI templates stay null until BuildGaragePrefabs has run at the end of BuildGarage.
        /// </summary>
        internal static GameObject CarItemPrefab { get; private set; }
        internal static GameObject ColorButtonPrefab { get; private set; }
        internal static GameObject TabDotPrefab { get; private set; }
        internal static GameObject GarageCoinPrefab { get; private set; }
        internal static GameObject SkinItemPrefab { get; private set; }

        static partial void BuildGarage()
        {
            // Each entry becomes one SkinInfo whose id is its index, and its colours become that
            // car's skins in the same order, so Sedan's blue is skins[2]. The shop tables below
            // index into this order, so reordering cars or colours changes which prefab a shop
            // item shows.
            var cars = new (string name, Color[] colors)[]
            {
                ("Sedan", new[] { Color.white, Color.red, Color.blue }),
                ("Taxi", new[] { Color.yellow, Color.green }),
                ("Van", new[] { Color.gray, new Color(1f, 0.5f, 0f) }),
                ("Bus", new[] { new Color(0.2f, 0.6f, 1f), Color.magenta }),
                ("Truck", new[] { new Color(0.4f, 0.3f, 0.2f), Color.white, Color.black }),
                ("Sports", new[] { Color.red, Color.cyan }),
            };
            var skinList = new List<SkinInfo>();
            for (int i = 0; i < cars.Length; i++)
            {
                var skins = new List<GameObject>();
                foreach (var color in cars[i].colors)
                {
                    // skins.Count is the colour's index before the add, so the prefabs are named
                    // Sedan0, Sedan1, Sedan2, Taxi0, Taxi1 and so on, and each name also names its
                    // material.
                    skins.Add(CarSkinPrefab(cars[i].name + skins.Count, color));
                }
                skinList.Add(new SkinInfo { id = i, name = cars[i].name, skins = skins });
            }
            SkinTable = Kit.Asset<SkinTable>("SkinTable", table =>
            {
                table.groupType = GroupType.Skin;
                table.skinList = skinList;
            });

            // Both achievements are built before Skin2ShopTable, whose last two items hold them.
            // The targets are ten and thirty of the named saved counts.
            BlowUpCarAchievement = Kit.Asset<Achievement>("BlowUpCarAchievement", a => a
                .Set("countKey", "BlowUpCarCount").Set("target", 10).Set("description", "Blow up {0} cars."));
            NearMissAchievement = Kit.Asset<Achievement>("NearMissAchievement", a => a
                .Set("countKey", "NearMissCount").Set("target", 30).Set("description", "Make {0} near misses."));

            // skinList[0] is the Sedan, so its skins 0 to 2 are the white, red and blue prefabs.
            // DefaultCar costs 0, RedCar 300 and BlueCar 500.
            SkinShopTable = Kit.Asset<ShopTable>("SkinShopTable", table =>
            {
                table.shopType = ShopType.Skin;
                table.skinList = new List<Dralavel.Skin.SkinInfo>
                {
                    ShopItem(0, "DefaultCar", 0, skinList[0].skins[0], Color.white, null),
                    ShopItem(1, "RedCar", 300, skinList[0].skins[1], Color.red, null),
                    ShopItem(2, "BlueCar", 500, skinList[0].skins[2], Color.blue, null),
                };
            });
            // GreenTaxi is Taxi's second colour (skinList[1].skins[1]), BlowUpCar is the Truck's
            // black (skinList[4].skins[2]) and NearMissCar is the Sports car's cyan
            // (skinList[5].skins[1]). The last two have price 0 and carry an achievement instead.
            Skin2ShopTable = Kit.Asset<ShopTable>("Skin2ShopTable", table =>
            {
                table.shopType = ShopType.Skin2;
                table.skinList = new List<Dralavel.Skin.SkinInfo>
                {
                    ShopItem(0, "GreenTaxi", 800, skinList[1].skins[1], Color.green, null),
                    ShopItem(1, "BlowUpCar", 0, skinList[4].skins[2], Color.black, BlowUpCarAchievement),
                    ShopItem(2, "NearMissCar", 0, skinList[5].skins[1], Color.cyan, NearMissAchievement),
                };
            });

            // None of the tables above are used by the UI templates, so this call only has to come
            // after the fields it sets are needed, not before any table.
            BuildGaragePrefabs();
        }

        /// <summary>
        /// The garage's UI templates: a car tile, a colour button, a page dot, a coin of the coin
        /// burst, and a skin shop item.
        /// </summary>
        static void BuildGaragePrefabs()
        {
            var centre = new Vector2(0.5f, 0.5f);
            CarItemPrefab = UiPrefab("CarItem", new Vector2(260, 260), go =>
            {
                // The tile is anchored at the middle of its parent's left edge rather than the
                // centre, so its anchored x counts from that left edge.
                go.GetComponent<RectTransform>().anchorMin = go.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0.5f);
                var item = go.AddComponent<CarItem>();
                // The frame fills the whole 260 tile at 30% white, and the model holder sits 40
                // below the centre so the car shows in the lower part of the tile.
                var frame = MainScene.GarageImage<ImageParts>("Frame", go.transform, centre, Vector2.zero, new Vector2(260, 260), new Color(1f, 1f, 1f, 0.3f));
                var model = Kit.Ui("Model", go.transform, centre, centre, new Vector2(0, -40), new Vector2(200, 200));
                // The three sign sprites are blank placeholders from GarageSprite, and each call
                // makes a new texture.
                item.Set("buttonImage", frame).Set("modelTrans", model).Set("selectedSign", GarageSprite("SelectedSign"))
                    .Set("unlockedSign", GarageSprite("UnlockedSign")).Set("lockedSign", GarageSprite("LockedSign"));
            });
            ColorButtonPrefab = UiPrefab("ColorChangeButton", new Vector2(100, 100), go =>
            {
                var button = go.AddComponent<ColorChangeButton>();
                // The shadow sits 8 units below the face. The face is created after it, so as the
                // later sibling it is drawn on top and the shadow shows as a strip under it.
                button.Set("shadow", MainScene.GarageImage<ImageParts>("Shadow", go.transform, centre, new Vector2(0, -8), new Vector2(100, 100), Color.gray));
                button.Set("buttonImage", MainScene.GarageImage<ImageParts>("Face", go.transform, centre, Vector2.zero, new Vector2(100, 100), Color.white));
            });
            TabDotPrefab = UiPrefab("Dot", new Vector2(30, 30), go => go.AddComponent<ImageParts>());
            GarageCoinPrefab = UiPrefab("Coin", new Vector2(60, 60), go => go.AddComponent<ImageParts>().GetComponent<Image>().color = Color.yellow);
            SkinItemPrefab = UiPrefab("SkinItem", new Vector2(200, 200), go =>
            {
                var item = go.AddComponent<SkinItem>();
                item.Set("selectedColor", Color.yellow);
                item.Set("thumbnail", MainScene.GarageImage<ImageParts>("Thumbnail", go.transform, centre, Vector2.zero, new Vector2(160, 160), Color.white));
                // The choice icon is anchored at the item's top-right corner.
                item.Set("choiseIcon", MainScene.GarageImage<ImageParts>("ChoiseIcon", go.transform, new Vector2(1f, 1f), Vector2.zero, new Vector2(50, 50), Color.green));
                // Info sits 80 below the centre of the 200-unit item, under the 160 thumbnail, and
                // holds the coin icon, the price text and a gauge. The price text starts empty.
                var info = Kit.Ui("Info", go.transform, centre, centre, new Vector2(0, -80), new Vector2(200, 60), typeof(SkinItemInfo)).GetComponent<SkinItemInfo>();
                info.Set("icon", MainScene.GarageImage<ImageParts>("CoinIcon", info.transform, centre, new Vector2(-60, 0), new Vector2(40, 40), Color.yellow));
                info.Set("priceText", MainScene.GarageText<TextParts>("Price", info.transform, centre, new Vector2(20, 0), string.Empty));
                info.Set("gauge", MainScene.GarageGauge("Gauge", info.transform, Vector2.zero, new Vector2(180, 20), false));
            });
        }

        /// <summary>
        /// The RectTransform and its size are added before build runs, so the callbacks can read
        /// it, as CarItem's anchor setting does. Every garage template is also put on the UI layer.
        /// </summary>
        static GameObject UiPrefab(string name, Vector2 size, System.Action<GameObject> build)
        {
            return Kit.Prefab(name, go =>
            {
                go.AddComponent<RectTransform>().sizeDelta = size;
                go.layer = LayerMask.NameToLayer("UI");
                build(go);
            });
        }

        /// <summary>
        /// A car skin: the CarSkin root with a "Model" child, a small box of the skin's colour.
        /// </summary>
        static GameObject CarSkinPrefab(string name, Color color)
        {
            return Kit.Prefab(name, go =>
            {
                // Two keys of the same colour make a flat gradient, so the theme colour is the
                // skin colour at every point.
                var themaColor = new Gradient();
                themaColor.SetKeys(new[] { new GradientColorKey(color, 0f), new GradientColorKey(color, 1f) },
                    new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
                go.AddComponent<CarSkin>().Set("themaColor", themaColor).Set("tailLumpPos", new Vector3(0f, 0.3f, -0.9f));

                var model = Kit.Make("Model", go.transform, typeof(MeshFilter), typeof(MeshRenderer));
                model.transform.localPosition = new Vector3(0f, 0.3f, 0f);
                // The box is 0.6 high and the model is raised by 0.3, half its height, so its
                // bottom rests at the root's origin.
                model.GetComponent<MeshFilter>().sharedMesh = GarageBoxMesh(new Vector3(0.9f, 0.6f, 1.8f));
                model.GetComponent<MeshRenderer>().sharedMaterial = Kit.Mat(name, color);
            });
        }

        /// <summary>
        /// The eight corners come from the bits of i: bit 0 picks −x or +x, bit 1 picks y and bit 2
        /// picks z, each at half the size. For example, i = 5 gives (+0.5 size.x, −0.5 size.y, +0.5
        /// size.z). The bounds are then recalculated from these corners.
        /// </summary>
        internal static Mesh GarageBoxMesh(Vector3 size)
        {
            var mesh = new Mesh { name = "Box" };
            var vertices = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                vertices[i] = Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
            }
            mesh.vertices = vertices;
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// order and uniqueKey go to the constructor. The thumbnail is a blank sprite named after
        /// uniqueKey, so two items with the same key get two separate sprites of the same name.
        /// </summary>
        static Dralavel.Skin.SkinInfo ShopItem(int order, string uniqueKey, int price, GameObject skin, Color color, Achievement achievement)
        {
            return new Dralavel.Skin.SkinInfo(order, uniqueKey)
            {
                Price = price,
                MySkin = skin,
                Thumbnail = GarageSprite(uniqueKey),
                MyColor = color,
                MyAchievement = achievement,
            };
        }

        /// <summary>
        /// A blank placeholder sprite.
        /// </summary>
        internal static Sprite GarageSprite(string name)
        {
            // Each call makes a fresh 64 by 64 texture with the pivot at its centre. Nothing is
            // cached, so every caller gets its own sprite.
            var sprite = UnityEngine.Sprite.Create(new Texture2D(64, 64), new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
