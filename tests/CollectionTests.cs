// Collections, cooking and the picture shot, played as the start plays them, and the rules of the
// recipe detail and the collection lists they rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

/// <summary>
/// Tests in the "Game" collection share one GameFixture and never run in parallel, so a change made
/// by one test, such as a newly cooked avatar, is still there in later tests.
/// </summary>
[Collection("Game")]
public class CollectionTests
{
    readonly GameFixture m_Game;

    public CollectionTests(GameFixture game) { m_Game = game; }

    [Fact]
    public void TheCollectionsListEachTabOpenTheHowToGetOrRecipePopupAndTheDetailSetsTheAvatar()
    {
        m_Game.Home();
        m_Game.Play("call Sc06Home.onClickBtnToCollections", "wait 4");
        // The counter reads owned + " / 6", so with two owned avatars it shows "2 / 6", and it
        // must show the same text after the tabs have been switched.
        int owned = UserAvatarDataCtrl.Instance.getMyCollectionDetailList().Count;
        Assert.Equal(6, Count("m_Button"));
        Assert.Equal(owned + " / 6", TextOf("m_CRTxt"));

        // Baker (#3) is locked: how to get it; Santa (#5) is known but not cooked: its recipes.
        m_Game.Play("press m_Button#3", "wait 1");
        // A locked avatar opens only the how-to-get panel and never the possession panel.
        Assert.True(Shown("_noPossession"));
        Assert.False(Shown("_Possession"));
        m_Game.Play("press _btnCansel", "press m_Button#5", "wait 2");
        Assert.Equal("Winter cake", TextOf("Text"));
        m_Game.Play("press _btnCansel", "press ToggleEvent", "wait 1");
        // The Event tab lists two avatars.
        Assert.Equal(2, Count("m_Button"));

        // Back from Witch's detail (#2) the Event tab lists each avatar once, and the ID tab's count stays.
        m_Game.Play("press m_Button#2", "wait 4", "press _backButton", "wait 4");
        Assert.Equal("Sc20Collections", m_Game.Screen);
        // The count is still 2 after coming back from the detail, so returning to the screen does
        // not add the Event rows a second time.
        Assert.Equal(2, Count("m_Button"));
        m_Game.Play("press ToggleID", "wait 1");
        Assert.Equal(owned + " / 6", TextOf("m_CRTxt"));
        m_Game.Play("press ToggleEvent", "wait 1");

        // Back on the ID tab, Witch (#6) is owned: the detail, paged back to Sleepy, worn,
        // then back to the first, Egg, worn again.
        m_Game.Play("press ToggleID", "wait 1");
        // Pressing ToggleID must switch ToggleEvent off, so the two tabs behave as one toggle
        // group.
        Assert.False(GameObject.Find("ToggleEvent").GetComponent<Toggle>().isOn);
        m_Game.Play("press m_Button#6", "wait 4");
        Assert.Equal("Sc21CollectionDetail", m_Game.Screen);
        Assert.Equal("Witch", TextOf("_nameTxt"));
        Assert.Equal("Speed", TextOf("_skillTxt"));
        m_Game.Play("press m_LeftBtn", "wait 2", "call Sc21CollectionDetail.onClickBtnToAvater", "wait 1",
            "call Sc21CollectionDetail.onClickBtnToBookmark", "wait 1");
        Assert.Equal("Sleepy", TextOf("_nameTxt"));
        // onClickBtnToAvater sets the shown avatar as the user's avatar_cd, and
        // onClickBtnToBookmark sets that avatar's favorite_flg to "1".
        Assert.Equal("AVT0004", new UserDataCtrl().getUser().avatar_cd);
        Assert.Equal("1", UserAvatarDataCtrl.Instance.getMyAvatar().First(a => a.avatar_cd == "AVT0004").favorite_flg);
        // From Sleepy, two more pages to the left reach Egg, the first in the list, which is then
        // worn in place of AVT0004.
        m_Game.Play("press m_LeftBtn", "wait 2", "press m_LeftBtn", "wait 2", "call Sc21CollectionDetail.onClickBtnToAvater", "wait 1");
        Assert.Equal("Egg", TextOf("_nameTxt"));
        Assert.Equal("AVT0001", new UserDataCtrl().getUser().avatar_cd);
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void ARecipeLackingIngredientsOffersGoldAndOneWithEnoughIsCookedIntoItsAvatar()
    {
        m_Game.Home();
        m_Game.Play("call Sc06Home.onClickBtnToCocking", "wait 4");
        // The cook count and coin are read before cooking, and left holds possess_num minus
        // ingredient_num for each ingredient, which is what one cook must leave.
        int cooked = UserRecipeDataCtrl.Instance.getRecipe("RCP001").coock_num, coin = User.coin;
        var left = UserRecipeDataCtrl.Instance.getRecipeIngredientsList("RCP001").Select(i => i.possess_num - i.ingredient_num).ToArray();

        // Recipe 2 lacks two of Ingredient 3: 2 x MoneyToIngredients (10) gold, more than the user has.
        m_Game.Play("press m_Button#2", "wait 1");
        Assert.True(Shown("_LackObject"));
        Assert.False(Shown("_StartObject"));
        // Two lacking at 10 gold each makes 20.
        Assert.Equal("20", TextOf("_txtgudeG"));
        m_Game.Play("press _btngudeG", "wait 1");
        // Either panel counts as a pass here, because which one opens depends on a random draw
        // that the later Recipe 3 step fixes with a seed.
        Assert.True(Shown("_gudeGLack") || Shown("_movieView"));

        // The top chef cooks Recipe 1: its ingredients and the top chef's coin (CookRequestTopChef, 1).
        m_Game.Play("press m_Button#1", "wait 1", "press BtnTopChef", "wait 4");
        Assert.Equal("Sc31CockingResult", m_Game.Screen);
        Assert.Equal("Chef", TextOf("m_REName"));
        // This buys only the difference, so the total of money and money_free becomes exactly 20;
        // for example, with 5 already held it buys 15. The zero total after the gold cook confirms
        // this.
        BuyGold(20 - User.money - User.money_free);
        m_Game.Play("call Sc31CockingResult.onClickBtnToCocking", "wait 4");
        Assert.Equal("Sc30Cocking", m_Game.Screen);
        Assert.Equal(cooked + 1, UserRecipeDataCtrl.Instance.getRecipe("RCP001").coock_num);
        Assert.Equal(left, UserRecipeDataCtrl.Instance.getRecipeIngredientsList("RCP001").Select(i => i.possess_num));
        // One cook adds exactly one to coock_num, removes each ingredient's need and takes one
        // coin.
        Assert.Equal(coin - 1, User.coin);

        // One press changes tab, back to the area map too.
        m_Game.Play("press m_RENMToggle", "wait 2");
        Assert.True(Shown("m_RENMparent"));
        m_Game.Play("press m_REARToggle", "wait 2");
        Assert.True(Shown("m_REARparent"));
        // Choosing the area tab switches the name tab off, so only one tab is on at a time.
        Assert.False(GameObject.Find("m_RENMToggle").GetComponent<Toggle>().isOn);

        // With exactly the 20 gold the panel shows, Recipe 3 (two of Ingredient 3 lacking) is cooked with gold.
        Random.InitState(1);    // a draw over 0.2: the gold panel, not a rewarded movie
        m_Game.Play("press m_Button#3", "wait 1", "press _btngudeG", "wait 1");
        Assert.True(Shown("_gudeG"));
        m_Game.Play("press BtnCook", "wait 4");
        Assert.Equal("Sleepy", TextOf("m_REName"));
        // The gold cook spends all 20, leaving nothing in either purse.
        Assert.Equal(0, User.money + User.money_free);
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void ThePictureShotSavesTheCaptureInTheDataFolderAndGoesBackToDecoration()
    {
        m_Game.Home();
        var file = Path.Combine(Application.persistentDataPath, "Capture.jpg");
        // The old capture is deleted first, so the file checked below can only have been written
        // by this run.
        File.Delete(file);
        m_Game.Play("call Sc06Home.onClickBtnToCocking", "wait 4", "press m_Button#1", "wait 1", "press BtnCook", "wait 4",
            "call Sc31CockingResult.onClickBtnToDecoration", "wait 2", "call Sc40Decoration.onClickBtnToPicShot", "wait 1");
        // The back-to-decoration button stays hidden while the shot is being set up and comes back
        // only once the capture has been taken.
        Assert.False(Shown("BtnToDecoration"));
        m_Game.Play("wait 3", "call ScreenShotCtrl.captureScreenShot", "wait 1");
        Assert.True(Shown("BtnToDecoration"));
        // Every JPEG file starts with the bytes FF D8, so this checks that a JPEG was written, not
        // just that some file exists.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(file).Take(2));
        Assert.NotNull(Object.FindObjectOfType<ScreenShotCtrl>()._preview.texture);
        m_Game.Play("call Sc41PicShot.onClickBtnToDecoration", "wait 2");
        Assert.Equal("Sc40Decoration", m_Game.Screen);
        Assert.Empty(m_Game.Faults);
    }

    // ---- rules

    [Fact]
    public void TheRecipeDetailAddsUpLackingIngredientsAndShowsTheChefOrTicketButtonsByTickets()
    {
        // The rule tests use a fresh harness and not the shared game, so they depend on no earlier
        // test.
        Harness.Fresh();
        var detail = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Cocking/REDetailCtrl")).GetComponent<REDetailCtrl>();
        var images = Enumerable.Range(0, 4).Select(i => new GameObject("Img" + i).AddComponent<Image>()).ToArray();
        images[0].sprite = images[1].sprite = images[2].sprite = Resources.Load<Sprite>("IGD001_S");
        // The first array gives the amounts needed and the second the amounts held. The lack adds
        // the shortfall of each ingredient: 0 for 1 needed with 3 held, 2 for 2 needed with 0
        // held, and 2 for 3 needed with 1 held, giving 4. The fourth ingredient needs 0 and has no
        // sprite, so its slot is hidden.
        detail.setRecipeIngredients(images, new[] { 1, 2, 3, 0 }, new[] { 3, 0, 1, 0 });
        Assert.Equal(4, detail.getREISLack());
        Assert.False(detail.transform.Find("Ingredients/Ingredient3").gameObject.activeSelf);

        // These are the chef buttons followed by the ticket buttons. Entry 0 is always shown; a
        // first setTicket argument above zero swaps entry 1 for entry 3, and a second argument
        // above zero swaps entry 2 for entry 4.
        System.Func<bool[]> shown = () => detail._btnChef.Concat(detail._btnTicket).Select(b => b.gameObject.activeSelf).ToArray();
        detail.setTicket(0, 0);
        Assert.Equal(new[] { true, true, true, false, false }, shown());
        detail.setTicket(1, 0);
        Assert.Equal(new[] { true, false, true, true, false }, shown());
        detail.setTicket(0, 2);
        Assert.Equal(new[] { true, true, false, false, true }, shown());
        detail.setTicket(1, 1);
        Assert.Equal(new[] { true, false, false, true, true }, shown());
    }

    [Fact]
    public void TheCollectionDetailPagesOwnedUnlockedAvatarsAndTheRecipeTabGroupsByCategory()
    {
        Harness.Fresh();
        Harness.Add<VALVINOR.PlayerPrefsManagement.SaveData>();
        // This builds one stored avatar row from its number, recipe, lock flag, owned count and
        // category.
        System.Func<string, string, string, int, string, TUserAvatarListVEntity> row = (no, recipe, locked, num, category) =>
        {
            var a = ScriptableObject.CreateInstance<TUserAvatarListVEntity>();
            a.avatar_no = no; a.avatar_name = "A" + no; a.recipe_cd = recipe; a.lock_state_flg = locked; a.avatar_num = num; a.avatar_category_type = category;
            return a;
        };
        // The rows are stored out of avatar_no order on purpose, so the asserts below show that
        // both lists sort them.
        TUserAvatarListVEntity.s_DataList = new System.Collections.Generic.List<TUserAvatarListVEntity> {
            row("004", "RCP004", "1", 2, "1"), row("001", "RCP000", "0", 1, "2"), row("003", "RCP003", "0", 1, "1"), row("002", "RCP002", "1", 0, "2") };
        TUserAvatarListVEntity.save();

        var avatars = UserAvatarDataCtrl.Instance;
        // Of the four rows, only A001 and A004 reach the detail list, and they come back in
        // avatar_no order, not in the order they were stored.
        Assert.Equal(new[] { "A001", "A004" }, avatars.getMyCollectionDetailList().Select(a => a.avatar_name));
        // The recipe tab puts category "1" (A003, A004) before category "2" (A001, A002), in
        // avatar_no order within each group.
        Assert.Equal(new[] { "A003", "A004", "A001", "A002" }, avatars.getRecipeTypeList(avatars.getMyCollectionsList()).Select(a => a.avatar_name));
    }
}
