using System.Threading;
using Xunit;

public class LogoTests
{
	// The logo's animation ends, the tamper check (false in the stand-in) shows message 21, and its OK quits.
	[Fact]
	public void AlteredBuildIsToldAndOkEndsTheGame()
	{
		string message = HostProcess.Message("21");
		using (var game = new HostProcess("Scene_Logo"))
		{
			game.WaitFor("Panel_Logo(Clone)");
			game.Send("Panel_Logo(Clone)", "OnFinished");
			// Right after OnFinished the message isn't there yet; the four seconds let the check
			// run.
			Assert.DoesNotContain(message, game.Tree());
			game.Wait(4);
			Assert.Contains(message, game.WaitFor("Panel_MessageBox(Clone)"));
			game.Send("Panel_MessageBox(Clone)", "Click_OK");
			// SpinUntil checks Exited again and again for up to 20 s.
			Assert.True(SpinWait.SpinUntil(() => game.Exited, 20000), "OK did not end the game");
		}
	}
}
