// Online: the OK2 fish game as the lobby launches it, through OK2_Client and ClientNetwork
// logged in to the server stand-in started in this process: it joins a theme and a touch shoots
// at the cost of the user's money on the server.
using System.Collections.Generic;
using System.IO;
using OK2;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static EngineReset;

[Collection("Engine")]
public class OK2OnlineTests : IClassFixture<ServerFixture>
{
	readonly StandIn m_server;

	/// <summary>Logs in as the login scene would, with the boot object driving the network.</summary>
	public OK2OnlineTests(ServerFixture fixture)
	{
		EngineReset.Clean();
		m_server = fixture.Server;
		new GameObject("GameEngine").AddComponent<GameEngine>();
		EngineHost.SceneBuilder = Player.Program.Build;
		ClientNetwork.Instance.DoLogin(Connect(m_server, "demo", "demo1234"), false);
		WaitFor(() => EngineHost.ActiveScene == "Lobby");
	}

	[Fact]
	public void TheGameJoinsAThemeOnlineAndATouchShootsAtTheServersCost()
	{
		LoadingBar.m_sGameName = OK2_Client.DEF_GAME_NAME;
		List<Bralefen.ThemeInfo> themes = ClientNetwork.Instance.ThemeInfos;
		SceneManager.LoadScene("OceanKing2");
		WaitFor(() => ClientNetwork.Instance.ThemeInfos != themes);
		ClientNetwork.Instance.JoinGame("IG_OceanKing2_Normal_99");
		OK2_GlobalResource res = OK2_GlobalResource.Instance;
		WaitFor(() => res.MainGame.m_sStu == OceanKing2_MainGame.Status.MAIN_GAME);
		Assert.False(iG_cmdSender.Instance.isLocalMode);

		Server.Account demo = m_server.FindAccount("demo");
		int before = demo.Money;
		Player.Program.RunInput(new StringReader("click Agree\nwait 0.5\ntouch 900 500\n"), TextWriter.Null);
		WaitFor(() => demo.Money < before);
		// The fort shows the credit that the server's answers carry.
		WaitFor(() => res.FortMgr.myFort.m_txtMoney.text == demo.Money.ToString());
	}
}
