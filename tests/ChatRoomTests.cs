using Xunit;

// The emoji chat room, a scene of its own (the host started with the class's name).
public class ChatRoomTests
{
	// A typed message goes to the room's list with its emoji known to the emoji list (a space keeps the image's place), and the next
	// message follows it.
	[Fact]
	public void TypedMessagesShowInTheRoomWithTheirEmoji()
	{
		using (var game = new HostProcess("ChatRoomUI"))
		{
			game.Type("input", "Hello 😀 there");
			// The emoji itself is never in the shown text; a full-width space stands where its
			// image goes, so the wait matches that space.
			game.WaitFor("\"<color=lime>[<i>me</i>]:Hello 　 there</color>\"");
			game.Type("input", "Again ❤");
			string room = game.WaitFor("\"<color=lime>[<i>me</i>]:Again 　</color>\"");
			// Both messages are in the same tree, and the first sits above the second, so the
			// second message was added after the first.
			Assert.True(room.IndexOf("Hello 　 there") < room.IndexOf("Again 　"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}
}
