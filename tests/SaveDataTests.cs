// SaveData's key forms and defaults, through BaseVEntity's save, load and clear over PlayerPrefs.
using System.Linq;
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;
using Xunit;

public class SaveDataTests
{
    static TestVEntity Row(int id, string name)
    {
        var row = ScriptableObject.CreateInstance<TestVEntity>();
        row.id = id;
        row.user_name = name;
        return row;
    }

    [Fact]
    public void EntityRowsAreSavedUnderIndexedKeysSurviveAReloadAndAreCleared()
    {
        Harness.Fresh();
        Harness.Add<SaveData>();
        TestVEntity.s_DataList = null;
        TestVEntity.addData(Row(1, "alice"));
        TestVEntity.addData(Row(2, "bob"));
        TestVEntity.save();

        // Save writes the marker "savedata" under the type name, the row count under Name_count,
        // and each row under its zero-based index and the name, so bob, the second row, is stored
        // in 1_TestVEntity.
        Assert.Equal("savedata", PlayerPrefs.GetString("TestVEntity"));
        Assert.Equal(2, PlayerPrefs.GetInt("TestVEntity_count", 0));
        Assert.Contains("\"bob\"", PlayerPrefs.GetString("1_TestVEntity"));

        PlayerPrefs.Reload();   // as a new start reads them from the data folder's file
        TestVEntity.load();
        // Loading keeps the rows' order and their fields.
        Assert.Equal(new[] { "alice", "bob" }, TestVEntity.s_DataList.Select(r => r.user_name));
        Assert.Equal(new[] { 1, 2 }, TestVEntity.s_DataList.Select(r => r.id));

        TestVEntity.clear();
        // Clear removes both the row keys and the count key, and a later load leaves s_DataList
        // null instead of an empty list.
        Assert.False(PlayerPrefs.HasKey("0_TestVEntity"));
        Assert.False(PlayerPrefs.HasKey("TestVEntity_count"));
        TestVEntity.load();
        Assert.Null(TestVEntity.s_DataList);
    }

    [Fact]
    public void GetGivesTheDefaultUntilSetAndKeysJoinPrefixAndKey()
    {
        Harness.Fresh();
        var save = Harness.Add<SaveData>();

        // Until a key is set, get returns the given default, whether it is a bool, an int or a
        // string.
        Assert.True(save.get("Title", "login", true));
        Assert.Equal(7, save.get("", "count", 7));
        Assert.Equal("none", save.get("p", "name", "none"));

        save.set("Title", "login", false);
        save.set("", "count", 3);
        save.set("p", "name", "kim");

        // The key is the prefix and the key joined by an underscore, with an empty prefix giving
        // the key alone, as in "count". A false bool is stored as the int 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Title_login", 5));
        Assert.False(save.get("Title", "login", true));
        Assert.Equal(3, PlayerPrefs.GetInt("count", 0));
        Assert.Equal("kim", PlayerPrefs.GetString("p_name"));
    }

    [Fact]
    public void UnregisterRemovesEveryRowOfTheKey()
    {
        Harness.Fresh();
        var save = Harness.Add<SaveData>();
        TUserItemVEntity.s_DataList = null;
        TUserItemVEntity.addData(ScriptableObject.CreateInstance<TUserItemVEntity>());
        TUserItemVEntity.addData(ScriptableObject.CreateInstance<TUserItemVEntity>());
        TUserItemVEntity.save();
        Assert.True(PlayerPrefs.HasKey("1_TUserItemVEntity"));

        // Unregistering by name removes every indexed row, here 0_ and 1_, together with the count
        // key.
        save.unregister("TUserItemVEntity");

        Assert.False(PlayerPrefs.HasKey("0_TUserItemVEntity"));
        Assert.False(PlayerPrefs.HasKey("1_TUserItemVEntity"));
        Assert.False(PlayerPrefs.HasKey("TUserItemVEntity_count"));
    }
}
