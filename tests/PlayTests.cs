using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
    [Fact]
    public void StartShowsTheMenuAndRoadAndStartsTheServices()
    {
        var shown = Do("wait 1", "show");
        Assert.Contains("HighScore: \"0\"", shown);
        Assert.Contains("RoadText: \"Road 1\"", shown);
        Assert.True(NextRing(out _) != null);
        Assert.True(Log.IndexOf("billing: initialized") < Log.IndexOf("ads: sdk initialized"));
        Assert.True(Log.IndexOf("ads: sdk initialized") < Log.IndexOf("consent dialog shown"));
        Assert.Contains("social: signed in", Log);
        Assert.Contains("facebook: initialized", Log);
    }
}
