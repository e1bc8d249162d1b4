/*
 * Checks that CDAXToolbarHider hides the host's main toolbar and plugin tools while it is alive,
 * and that it counts itself in Module1.gModalDialogActive.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ToolbarHiderTests
{
    [Fact]
    public void HidesWhileAliveAndRestoresOnDispose()
    {
        using (new CDAXToolbarHider())
        {
            Assert.False(HostApplication.MainToolBarVisible);
            Assert.False(HostApplication.PluginToolsOn);
            Assert.Equal(1, Module1.gModalDialogActive);
        }
        Assert.True(HostApplication.MainToolBarVisible);
        Assert.True(HostApplication.PluginToolsOn);
        Assert.Equal(0, Module1.gModalDialogActive);
    }

    [Fact]
    public void OverlappingHidersRestoreWhenTheLastIsDisposed()
    {
        // The counter tracks live hiders: disposing the inner one only lowers it to 1, and the
        // toolbars come back only when the last hider is gone.
        CDAXToolbarHider outer = new CDAXToolbarHider();
        using (new CDAXToolbarHider())
        {
            Assert.Equal(2, Module1.gModalDialogActive);
        }
        Assert.Equal(1, Module1.gModalDialogActive);
        Assert.False(HostApplication.MainToolBarVisible);
        Assert.False(HostApplication.PluginToolsOn);
        outer.Dispose();
        Assert.Equal(0, Module1.gModalDialogActive);
        Assert.True(HostApplication.MainToolBarVisible);
    }
}
