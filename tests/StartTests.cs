using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStart_ReachesTheMainScreenWithBothCharacters()
    {
        App.NewDevice();
        CsAppManager app = App.Start();

        Assert.Equal(2, app.mainManager.mainGridList.Count);
        Assert.True(File.Exists(App.DataPath + "/IntroDone.xml"));
    }
}
