/*
 * Wires the premium parts of the root prefab: the idle panel's buttons, a shop of purchase buttons
 * that share one confirmation window, the pet prefab, rewarded-ad buttons, the party buff icon
 * prefab and list, and the time-warp buttons. RootPrefab runs it only after the idle reward panel,
 * the menu and the hidden AdRewards node exist, because it reads ui.IdleRewardPanel and
 * ui.GameMenu and finds AdRewards by name instead of creating it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// In-app purchases, the idle reward's buttons, rewarded ads with their buff icons, the permanent ad
// milestones' panel and the time warp.
public static partial class GameScene
{
    /// <summary>
    /// Product id of the bundle: every single product names it as its parent bundle, and the
    /// bundle's own button lists all the single products as bundled.
    /// </summary>
    const string Bundle = "bundle_premium";

    static void Premium(Transform g, UIManager ui, PlayerManager pm)
    {
        Transform hud = g.Find("HUD");
        IdleRewardPanel idle = ui.IdleRewardPanel;
        Button collect = Btn(idle.panel, "CollectButton");
        // Persistent listeners run in the order they were added, so Collect grants the reward
        // before it hides the panel.
        collect.onClick.AddPersistentListener(idle.GrantReward);
        collect.onClick.AddPersistentListener(idle.HidePanel);
        // watchAdButton is the UnityAdsButton that RootPrefab put on the idle panel; tapping it
        // also closes the panel.
        idle.watchAdButton.GetComponent<Button>().onClick.AddPersistentListener(idle.HidePanel);

        // The shop: one button per product, and a bundle of them all (the products grey out once it is owned).
        Transform shop = Hidden(At(g, "Shop")).transform;
        Btn(ui.GameMenu, "ShopButton").gameObject.AddComponent<TogglePanelButton>().Panel = shop;
        // All twelve product buttons (eleven single products plus the bundle) share this one
        // confirmation window and its one ConfirmPurchaseButton.
        GameObject confirm = Hidden(At(shop, "ConfirmWindow"));
        ConfirmPurchaseButton ok = Btn(confirm.transform, "ConfirmButton").gameObject.AddComponent<ConfirmPurchaseButton>();
        ok.errorText = Text(confirm.transform, "Warning");
        string[] products = { IAPurchasingManager.ad_removal, IAPurchasingManager.hand_auto, IAPurchasingManager.hand_swipe, IAPurchasingManager.hand_turbo,
            IAPurchasingManager.multiplier_crystal, IAPurchasingManager.multiplier_damage, IAPurchasingManager.multiplier_gold, IAPurchasingManager.multiplier_wood,
            IAPurchasingManager.pet_large, IAPurchasingManager.pet_small, IAPurchasingManager.time_unlimited };
        foreach (string id in products)
        {
            // A single product bundles nothing, and its only parent is Bundle.
            Product(shop, id, new string[0], new[] { Bundle }, confirm, ok);
        }
        // The bundle lists all eleven ids as bundled and has no parent bundle.
        Product(shop, Bundle, products, new string[0], confirm, ok);

        // This is the PetManager that RootPrefab added to the game root; pets are parented under
        // the World node.
        PetManager pets = g.GetComponent<PetManager>();
        pets.PetParent = g.Find("World");
        pets.PetPrefab = SceneBuilder.Prefab("Pet", typeof(Pet), typeof(Wiggle), typeof(SpriteRenderer));
        pets.PetPrefab.GetComponent<Pet>().wiggle = pets.PetPrefab.GetComponent<Wiggle>();
        pets.PetPrefab.GetComponent<Pet>().spriteRenderer = pets.PetPrefab.GetComponent<SpriteRenderer>();
        // Empty curves, the same as Animate gives the animators.
        pets.PetPrefab.GetComponent<Wiggle>().xMovement = new AnimationCurve();
        pets.PetPrefab.GetComponent<Wiggle>().yMovement = new AnimationCurve();
        pets.SmallPetSprite = pets.LargePetSprite = GameContent.Blank;

        // Rewarded ads, one button per reward type, beside the milestone rows; a running buff shows its BuffTimer in the HUD.
        Transform adRewards = g.Find("AdRewards");
        // g.Find, not At: this is the hidden AdRewards node that RootPrefab already filled with
        // permanent rows, so the ad buttons sit beside those rows. If that node did not exist,
        // Find would return null.
        Btn(ui.GameMenu, "AdsButton").gameObject.AddComponent<TogglePanelButton>().Panel = adRewards;
        foreach (AdReward type in Enum.GetValues(typeof(AdReward)))
        {
            // IdleReward gets no button here, because its ad is the idle panel's WatchAdButton.
            if (type != AdReward.IdleReward)
            {
                SetAdButtonDataButton data = Btn(adRewards, "Ads/" + type).gameObject.AddComponent<SetAdButtonDataButton>();
                data.adButton = data.gameObject.AddComponent<UnityAdsButton>();
                // Every reward button gets the same buffTime of 300.
                data.adButton.buffTime = 300;
                data.rewardData = GameContent.AdRewardData(type);
                data.rewardDescriptionText = Text(data.transform, "Text");
            }
        }
        pm.PartyBuffIconParent = At(hud, "Buffs").transform;
        // The icon prefab is stored inactive, and its Icon and Timer images are children of its
        // root.
        pm.PartyBuffIconPrefab = Hidden(SceneBuilder.Prefab("BuffIcon", typeof(BuffTimer)));
        BuffTimer icon = pm.PartyBuffIconPrefab.GetComponent<BuffTimer>();
        icon.iconImage = Add<Image>(icon.transform, "Icon");
        icon.timerImage = Add<Image>(icon.transform, "Timer");
        pm.PartyBuffList = new List<PartyBuffData>();
        foreach (PartyBuff buff in Enum.GetValues(typeof(PartyBuff)))
        {
            // There is one entry per PartyBuff member, in enum order, and all of them share one
            // sprite.
            pm.PartyBuffList.Add(new PartyBuffData { buffType = buff, sprite = GameContent.Blank });
        }

        // The time warp, in UIManager.TimeAbility (GameScene.Village), shown once the Alchemist is built.
        Transform time = Hidden(At(hud, "TimeAbility")).transform;
        // Village later calls At on the same HUD/TimeAbility path and gets this same node back, so
        // these buttons are the ones under UIManager.TimeAbility.
        TimeWarpButton warp = Btn(time, "TimeWarpButton").gameObject.AddComponent<TimeWarpButton>();
        warp.ProgressImage = Add<Image>(warp.transform, "Progress");
        // The highlight is a separate Highlight prefab, assigned as this ButtonHighlight's
        // OnPrefab.
        warp.gameObject.AddComponent<ButtonHighlight>().OnPrefab = SceneBuilder.Prefab("Highlight");
        Btn(time, "PurchaseTimeButton").gameObject.AddComponent<PurchaseTimeButton>();
    }

    /// <summary>
    /// Puts a PurchaseButton on the Products/&lt;id&gt; node under the shop and adds a Text child.
    /// It then hands the button its bundle relations and the shared confirmation window and button.
    /// </summary>
    static void Product(Transform shop, string id, string[] bundledIds, string[] parentBundles, GameObject confirm, ConfirmPurchaseButton ok)
    {
        PurchaseButton product = Btn(shop, "Products/" + id).gameObject.AddComponent<PurchaseButton>();
        Text(product.transform, "Text");
        product.purchaseId = id;
        product.bundledIds = bundledIds;
        product.parentBundles = parentBundles;
        product.ConfirmWindow = confirm;
        product.confirmPurchaseBtn = ok;
    }
}
