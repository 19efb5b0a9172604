using UnityEngine;
using Xunit;

// The stand-in engine's state is static, so the tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void LevelStartShowsTheMissionThenLoads()
    {
        var level = new Level(3);
        Player.Frame();
        Assert.True(level.start.MD.activeInHierarchy);
        Player.Click(new Vector3(3, 0, 0));
        Player.Frame();
        Assert.True(level.start.MD.activeInHierarchy);
        Assert.False(level.start.Loading.activeInHierarchy);

        Player.Click(new Vector3(0, 0, 0));
        Player.Frame();
        Assert.False(level.start.MD.activeInHierarchy);
        Assert.True(level.start.Loading.activeInHierarchy);
        Player.Run(2);
        Assert.False(level.start.Loading.activeInHierarchy);
        Assert.True(level.pause.GetComponent<BoxCollider>().enabled);
        Assert.True(level.camera.GetComponent<TimeController>().enabled);
        Assert.True(level.walker.activeInHierarchy);
        Assert.True(level.controls.activeInHierarchy);
    }
}
