// BaseVEntity's rules for server updates and unsent rows, as the data controllers use them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;
using Xunit;

public class EntityRulesTests
{
    /// <summary>
    /// Each test starts from a fresh harness with SaveData and an empty list, so rows left by
    /// another test cannot change the results.
    /// </summary>
    public EntityRulesTests()
    {
        Harness.Fresh();
        Harness.Add<SaveData>();
        TestVEntity.s_DataList = null;
    }

    /// <summary>
    /// This builds a row as a server reply gives it, with is_deleted as a string.
    /// </summary>
    static Dictionary<string, object> Row(int id, string name, string deleted)
    {
        return new Dictionary<string, object> { { "id", id }, { "user_name", name }, { "is_deleted", deleted } };
    }

    [Fact]
    public void UpdateJsonListReplacesRowsByIdAndDropsDeletedOnes()
    {
        TestVEntity.updateJsonList(new List<object> { Row(1, "a", "0"), Row(2, "b", "0"), Row(3, "c", "0") });
        // The second batch renames id 2 and drops id 3 because its is_deleted is "1". Id 1 is not
        // in the batch and stays unchanged.
        TestVEntity.updateJsonList(new List<object> { Row(2, "b2", "0"), Row(3, "c", "1") });

        Assert.Equal(new[] { "a", "b2" }, TestVEntity.s_DataList.OrderBy(r => r.id).Select(r => r.user_name));
        // An empty batch changes nothing and returns false.
        Assert.False(TestVEntity.updateJsonList(new List<object>()));
    }

    [Fact]
    public void UnsentRowsGoOutInChunksAndAreMarkedSent()
    {
        for (int i = 1; i <= 5; i++)
        {
            var row = ScriptableObject.CreateInstance<TestVEntity>();
            row.id = i;
            row.is_send = i == 4 ? 0 : 1;
            TestVEntity.addData(row);
        }

        // The rows with is_send 1 are 1, 2, 3 and 5, so a chunk size of 3 gives [1,2,3] and [5].
        // Row 4 has is_send 0 and is left out. A size of 0 gives null.
        var chunks = TestVEntity.getSendDatas(3);
        Assert.Equal(2, chunks.Count);
        // Numbers come back from MiniJSON as long, so the ids are cast from long to int.
        Assert.Equal(new[] { 1, 2, 3 }, ((List<object>)BR.MiniJSON.Json.Deserialize(chunks[0])).Select(r => (int)(long)((Dictionary<string, object>)r)["id"]));
        Assert.Null(TestVEntity.getSendDatas(0));

        TestVEntity.updateSendFlg(new List<object> { Row(1, "", "0"), Row(5, "", "0") });
        // Rows 1 and 5 are marked as sent, leaving only 2 and 3 with is_send 1.
        Assert.Equal(new[] { 2, 3 }, TestVEntity.s_DataList.Where(r => r.is_send == 1).Select(r => r.id));
    }
}
