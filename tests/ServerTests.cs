// The data controllers against the game server stand-in: what they store arrives in the entities.
using System.Linq;
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;
using Xunit;

/// <summary>
/// xUnit builds a new ServerTests for every fact, so this constructor runs before each test. The
/// ServerFixture is created once, so all tests share one server and its state.
/// </summary>
public class ServerTests : IClassFixture<ServerFixture>
{
    readonly ServerFixture m_Server;

    public ServerTests(ServerFixture server)
    {
        m_Server = server;
        m_Server.Fresh();
        Harness.Add<SaveData>();
        // Clearing the static user list means only data fetched in this test can satisfy the user
        // assertions.
        TUserVEntity.s_DataList = null;
    }

    [Fact]
    public void RegistrationNameChangeAndLoginLandInTUserVEntity()
    {
        var users = new UserDataCtrl();
        Harness.Run(users.requestNewUserAsync());
        var user = users.getUser();
        Assert.NotNull(user);
        Assert.True(user.user_id > 0);

        int saved = -1;
        // The callback's second argument is the result code, and 0 is read as success. The new
        // name is then checked through getUser, which reads the entity list.
        Harness.Run(UserInfoDataCtrl.Instance.saveAsyc(1, user.user_id, "Hana", (id, code, type) => saved = code));
        Assert.Equal(0, saved);
        Assert.Equal("Hana", users.getUser().user_name);

        int login = -1;
        // After login the id must be unchanged and the name must still be "Hana". This shows the
        // rename was stored on the server and came back, not only changed locally.
        Harness.Run(users.loginAsync(code => login = code));
        Assert.Equal(0, login);
        Assert.Equal(user.user_id, users.getUser().user_id);
        Assert.Equal("Hana", users.getUser().user_name);
    }

    [Fact]
    public void StageListsArriveAsMStageAndTUserStageEntities()
    {
        var users = new UserDataCtrl();
        Harness.Run(users.requestNewUserAsync());

        Harness.Run(new SelectStageDataCtrl().loadStageDataAsync(false));

        Assert.NotEmpty(MStageVEntity.s_DataList);
        Assert.All(MStageVEntity.s_DataList, stage => Assert.True(stage.stage_id > 0));
        Assert.NotEmpty(TUserAreaVEntity.s_DataList);
        // The user-stage list is only checked for non-null, so an empty list passes.
        Assert.NotNull(TUserStageVEntity.s_DataList);
        Assert.NotEmpty(MMapVEntity.s_DataList);
    }
}
