// BR.MiniJSON as DataCtrl reads server replies with it.
using System.Collections.Generic;
using BR.MiniJSON;
using Xunit;

public class JsonTests
{
    [Fact]
    public void DeserializeGivesNestedObjectsArraysNumbersAndEscapes()
    {
        var reply = (Dictionary<string, object>)Json.Deserialize(
            "{\"return_cd\": 0, \"TUserVEntity\": [{\"user_id\": 12, \"ap\": 2.5, \"name\": \"a\\\"b\\n\\u00e9\", \"ok\": true, \"x\": null}]}");

        // Whole numbers come back as long and decimals as double, so the asserts compare with 0L,
        // 12L and 2.5.
        Assert.Equal(0L, reply["return_cd"]);
        var row = (Dictionary<string, object>)((List<object>)reply["TUserVEntity"])[0];
        Assert.Equal(12L, row["user_id"]);
        Assert.Equal(2.5, row["ap"]);
        Assert.Equal("a\"b\n\u00e9", row["name"]);
        Assert.Equal(true, row["ok"]);
        Assert.Null(row["x"]);
    }

    [Fact]
    public void SerializeRoundTripsWhatDeserializeGives()
    {
        var args = new Dictionary<string, object>
        {
            { "user_id", 7 }, { "lang", "Japanese" }, { "list", new List<object> { 1, "two\t\"q\"", false, null } },
            { "inner", new Dictionary<string, object> { { "rate", 0.25 } } }
        };
        var text = Json.Serialize(args);
        var back = (Dictionary<string, object>)Json.Deserialize(text);

        Assert.Equal(7L, back["user_id"]);
        // An int that is serialized comes back as a long, and false and null keep their places in
        // the list.
        Assert.Equal(new List<object> { 1L, "two\t\"q\"", false, null }, back["list"]);
        Assert.Equal(0.25, ((Dictionary<string, object>)back["inner"])["rate"]);
    }

    [Theory]
    [InlineData("<html>502 Bad Gateway</html>")]
    [InlineData("{\"return_cd\": 0")]
    [InlineData("")]
    public void TextThatIsNotJsonGivesNull(string text)
    {
        // An HTML error page, a truncated object and an empty string all give null instead of
        // throwing.
        Assert.Null(Json.Deserialize(text));
    }

    [Fact]
    public void IsReturnedErrorOnlyAcceptsReturnCodeZero()
    {
        Harness.Fresh();
        // isReturnedError is false only for a reply whose return_cd is 0; any other code, a
        // missing code, or text that is not JSON all count as errors.
        var ctrl = new DataCtrl(null);
        Assert.False(ctrl.isReturnedError("{\"return_cd\": 0, \"TUserVEntity\": {}}"));
        Assert.True(ctrl.isReturnedError("{\"return_cd\": 900}"));
        Assert.True(ctrl.isReturnedError("{\"message\": \"no code\"}"));
        Assert.True(ctrl.isReturnedError("Internal Server Error"));
    }
}
