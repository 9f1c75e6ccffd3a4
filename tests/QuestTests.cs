using UnityEngine;
using Xunit;

public class QuestTests
{
    [Fact]
    public void Probe()
    {
        string trace = "";
        Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception) trace += c + "\n" + s; };
        Boot.NewGame();
        Boot.Click("Canvas/Root/Game(Clone)/Village/Maester");
        Assert.True(trace == "", trace);
    }
}
