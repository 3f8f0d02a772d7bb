using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.bakuro;
using static Stage;

public class HomeTests
{
	[Fact]
	public void HomeStartsMusicFetchesSkusLogsTheInstallOnceAndOpensTheLevelChoice()
	{
		Start();
		Run(1.5f);
		Assert.True(Played("bongos (loop)"));
		Assert.Equal(new[] { "sheet02", "sheet03" }, SKUManager.instance.allSKUs("pack").Select(s => s.productid));
		Assert.Single(Log, l => l.Contains("label=fresh_install"));
		Click("Start");
		Assert.True(Find("PlayDialog").activeSelf);
		Click("PlayDlgClose");
		Assert.Null(Host.Find("L1Easy"));

		Log.Clear();
		Application.LoadLevel("Home");
		Run(1.5f);
		Assert.DoesNotContain(Log, l => l.Contains("fresh_install"));
		Host.PressKey(KeyCode.Escape);
		Run(Frame);
		Assert.True(Host.quit);
	}
}
