// BR.Easing's curves start at the start value and end at the end value, as their callers expect.
using BR.Easing;
using Xunit;

public class EasingTests
{
    [Fact]
    public void EveryCurveGivesStartAtZeroAndEndAtTotalTime()
    {
        var curves = new System.Func<float, float, float, float, float>[]
        {
            Easing.InQuad, Easing.OutQuad, Easing.OutQuart, Easing.InCirc, Easing.OutBounce,
            (t, d, to, from) => Easing.InBack(t, d, to, from)
        };
        foreach (var curve in curves)
        {
            Assert.Equal(-3f, curve(0f, 2f, 5f, -3f), 3);
            Assert.Equal(5f, curve(2f, 2f, 5f, -3f), 3);
        }
    }
}
