// The shop (boosts for coins or gold, a pack's contents, the gold store and its age check) and the
// items screen (the three lists, selling ingredients, raising the ingredient box), played as Player/ does.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

/// <summary>
/// Tests in the same xUnit collection run one at a time and share the collection's fixture. Each
/// test therefore starts from Home and relies on the game state the earlier tests left behind.
/// </summary>
[Collection("Game")]
public class ShopTests
{
    readonly GameFixture m_Game;

    public ShopTests(GameFixture game) { m_Game = game; }

    /// <summary>
    /// FindObjectsOfType returns active, enabled buttons, which are then filtered again by
    /// activeInHierarchy. Last takes the final match and throws InvalidOperationException if no
    /// button of that name is showing.
    /// </summary>
    static bool Interactable(string name)
    {
        return Object.FindObjectsOfType<Button>().Last(b => b.name == name && b.gameObject.activeInHierarchy).interactable;
    }

    [Fact]
    public void TheShopSellsABoostForCoinsAndShowsShortagesAndAPacksContents()
    {
        m_Game.Home();
        m_Game.Play("press m_BtnToMenu", "wait 2", "call Sc70Menu.onClickBtnToUserItems", "wait 2");
        // Holds the first item's count on the items screen before buying, for the check after the
        // purchase.
        int boosts = int.Parse(Texts("_numHaveItem")[0]);
        m_Game.Play("press m_BtnToHome", "wait 3", "call Sc06Home.onClickBtnToShop", "wait 3");
        Assert.Equal("Sc50Shop", m_Game.Screen);
        // The "#n" suffix in press commands picks the nth clone, counting from 1, in this order.
        // So #1 is "Speed boost x1", #3 "Boost pack" and #4 "Speed boost x20".
        Assert.Equal(new[] { "Speed boost x1", "Speed boost x5", "Boost pack", "Speed boost x20", "Barrier x1" }, Texts("m_ItemNameText"));
        Assert.Equal("2099/12/31迄", Texts("m_SalePeriod")[0]);

        int coins = User.coin;
        m_Game.Play("press ShopBoostButtonCtrl(Clone)#1", "wait 1");
        Assert.Equal("購入しますか？", TextOf("_warnimgText"));
        m_Game.Play("press _btnAccept", "wait 2");
        Assert.Equal("アイテムを購入しました。", TextOf("_message"));
        // Confirming buys "Speed boost x1", and the coin display must drop by exactly 100.
        Assert.Equal((coins - 100).ToString(), TextOf("m_TxtCoin"));

        // Button #4 must report a coin shortage, so the balance left after the first purchase is
        // below the x20 price.
        m_Game.Play("press _btnOK", "press ShopBoostButtonCtrl(Clone)#4", "wait 1");
        Assert.Contains("コインが\n<color=#ff0000>不足", TextOf("_warnimgText"));
        m_Game.Play("press _btnOK", "press ShopBoostButtonCtrl(Clone)#3", "wait 1", "press _btnItemDescription", "wait 1");
        Assert.Equal(new[] { "Speed boost x10", "Bonus speed boost x2" }, Texts("Tescriptiontion"));

        m_Game.Play("press m_BtnToMenu", "wait 2", "call Sc70Menu.onClickBtnToUserItems", "wait 2");
        // Only the x1 purchase completed; the shortage dialog and the pack description change
        // nothing, so the count rises by exactly one.
        Assert.Equal(boosts + 1, int.Parse(Texts("_numHaveItem")[0]));
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void AGoldPricedPackWithoutGoldLeadsToTheStoreWhoseGoldRaisesTheIngredientBoxToItsMaximum()
    {
        m_Game.Home();
        // Here the same pack (#3) reports a gold shortage, so it is priced in gold. Pressing OK
        // moves to the gold store, whose three entries are checked next.
        m_Game.Play("call Sc06Home.onClickBtnToShop", "wait 3", "press ShopBoostButtonCtrl(Clone)#3", "wait 1");
        Assert.Contains("ゴールドが\n<color=#ff0000>不足", TextOf("_warnimgText"));
        m_Game.Play("press _btnOK", "wait 3");
        Assert.Equal(new[] { "Gold x10", "Gold x50", "Gold x100" }, Texts("m_NumText"));

        // The age check: a month past 12 keeps registration off, a year to come is refused, a right one is saved.
        m_Game.Play("press m_BuyButton#3", "wait 1", "call AgeVerifyPopupCtrl.checkYearValidation 2000", "call AgeVerifyPopupCtrl.checkMonthValidation 13");
        Assert.False(Interactable("_btnOK"));
        // With month 5 and next year, OK is enabled but the entry is refused and age_type stays
        // "0". Resetting the year to 2000 while month 5 is kept is then accepted, and age_type
        // becomes "1".
        m_Game.Play("call AgeVerifyPopupCtrl.checkMonthValidation 5", "call AgeVerifyPopupCtrl.checkYearValidation " + (System.DateTime.Now.Year + 1), "press _btnOK", "wait 1");
        Assert.StartsWith("生年月に不備があります。", TextOf("_message"));
        Assert.Equal("0", User.age_type);
        m_Game.Play("press _btnOK", "wait 1", "call AgeVerifyPopupCtrl.checkYearValidation 2000", "press _btnOK", "wait 2");
        Assert.Equal("1", User.age_type);

        // The billing stand-in answers unpaid; a paid answer (this test's switch) brings the gold.
        int gold = User.money + User.money_free;
        m_Game.Play("press m_BuyButton#3", "wait 2");
        Assert.Equal(gold, User.money + User.money_free);
        BuyPaid("m_BuyButton#3");
        Assert.Equal((gold + 100).ToString(), TextOf("_txtPossessionPassingNum"));
        Assert.Equal("ぐでたまゴールドを購入しました。", TextOf("_message"));

        // The ingredient box is raised by AppDefine's amount for its gold; without gold the next raise
        // leads to the store, whose gold raises it to its maximum, and no further (the gold bought is spent).
        int limit = User.item_box_limit_num;
        m_Game.Play("press m_BtnToMenu", "wait 2", "call Sc70Menu.onClickBtnToUserItems", "wait 2",
            "call Sc72UserItems.onClickBtnToUpperLimitReleaseDetail", "wait 1", "press _btnOK", "wait 2");
        Assert.Equal("食材庫を拡張しました。", TextOf("DescriptionDone"));
        Assert.Equal(limit + AppDefine.instance._nums._ingredientsLimitExpandAmount, User.item_box_limit_num);
        m_Game.Play("press _btnOK", "call Sc72UserItems.onClickBtnToUpperLimitReleaseDetail", "wait 1");
        Assert.Equal("ぐでたまゴールドが不足しています。", TextOf("DescriptionNoGold"));
        m_Game.Play("press _btnOK", "wait 3");
        BuyPaid("m_BuyButton#3");
        m_Game.Play("call Sc72UserItems.onClickBtnToUpperLimitReleaseDetail", "wait 1", "press _btnOK", "wait 2");
        Assert.Equal(limit + 2 * AppDefine.instance._nums._ingredientsLimitExpandAmount, User.item_box_limit_num);
        m_Game.Play("press _btnOK", "call Sc72UserItems.onClickBtnToUpperLimitReleaseDetail", "wait 1");
        // The third raise is refused because the box is at its maximum, and the refusal spends no
        // gold.
        Assert.Equal("これ以上拡張できません。", TextOf("_message"));
        Assert.Equal(gold, User.money + User.money_free);
        Assert.Empty(m_Game.Faults);
    }

    // A store item bought with the billing stand-in answering paid (the test switch).
    void BuyPaid(string button)
    {
        // TestAnswersPaid is a static switch. The finally block resets it even when Play throws,
        // so later purchases go back to unpaid answers.
        UnityEngine.Purchasing.StandardPurchasingModule.TestAnswersPaid = true;
        try { m_Game.Play("press " + button, "wait 2"); }
        finally { UnityEngine.Purchasing.StandardPurchasingModule.TestAnswersPaid = false; }
    }

    [Fact]
    public void TheItemsScreenListsItemsAndSellsIngredients()
    {
        m_Game.Home();
        m_Game.Play("press m_BtnToMenu", "wait 2", "call Sc70Menu.onClickBtnToUserItems", "wait 2");
        Assert.Equal("Sc72UserItems", m_Game.Screen);
        Assert.Contains("Speed boost", Texts("Name"));
        // Tab 2 is checked for "Order ticket". Tab 1 is then reopened, and its first entry is the
        // ingredient that is sold below.
        m_Game.Play("call Sc72UserItems.changeTab 2");
        Assert.Contains("Order ticket", Texts("Name"));
        m_Game.Play("call Sc72UserItems.changeTab 1");
        int held = int.Parse(Texts("_numHaveItem")[0]), coins = User.coin;

        m_Game.Play("press _buttonSell#1", "wait 1");
        // The sell popup opens at a quantity of zero, so OK stays disabled until the arrow raises
        // it.
        Assert.False(Interactable("_btnOK"));
        // Pressing up held times reaches the held count, where the up arrow turns off. One step
        // down then sells held-1 units and leaves exactly 1.
        for (int i = 0; i < held; i++) m_Game.Play("call SellFoodstaffCtrl.onClickBtnToArrow 1");
        Assert.False(Interactable("ArrowUp"));
        m_Game.Play("call SellFoodstaffCtrl.onClickBtnToArrow -1", "press _btnOK", "wait 2");
        Assert.Equal("食材の売却が完了しました。", TextOf("_message"));
        // Each unit sells for 10 coins; with held = 4, three units sell for 30 coins.
        Assert.Equal(coins + 10 * (held - 1), User.coin);
        Assert.Equal("1", Texts("_numHaveItem")[0]);
        Assert.Empty(m_Game.Faults);
    }
}
