/*
 * Each test starts from a fresh client built by UserClientFactory, drives one model with direct
 * calls or Commands, and reads the results back. Chat replies are read through Take. The chat test
 * checks the length refusal and the rate refusal. The ranking test sends four ranking commands,
 * some before and some after the chatroom is enabled. The sequence test sends 600 prize results
 * through SequenceCommandSender and SequenceCommandReceiver, then checks that a newer sequence
 * replaces an older one.
 */
using System.Collections.Generic;
using Bralefen;
using Bralefen.Common;
using Bralefen.Types;
using Bralefen.User;
using Bralefen.User.Chatroom;
using Bralefen.User.Finance;
using Bralefen.User.Ranking;
using Xunit;

// The chatroom's local checks, ranking notices, a long list split into pieces and joined again.
public class ChatAndSequenceTests
{
	public ChatAndSequenceTests()
	{
		// xUnit builds a new instance for each test, so this reset runs before every test in the
		// class.
		EngineReset.Clean();
	}

	/// <summary>
	/// Fails the test when the chatroom has nothing queued; otherwise it takes one entry and
	/// returns only its text.
	/// </summary>
	static string Take(ChatroomSdkModel chat)
	{
		ChannelThemeChat message;
		Assert.True(chat.TakeChatMessage(out message));
		return message.chatMessage.message;
	}

	[Fact]
	public void ChatMessageIsRefusedByItsLocalRules()
	{
		IUserClient user = UserClientFactory.CreateUserClient(null);
		ChatroomSdkModel chat = user.CreateGameClient(null).chatroomModel;
		chat.EnableChatroom();

		// 128 CJK characters count 256 bytes: too long, and the refusal starts no rate window.
		chat.SendMessage(Color.WHITE, 0, new string('中', 128));
		Assert.Equal("您的發言過長，請減少發言字數。", Take(chat));
		// 255 one-byte characters are accepted, so the limit falls between 255 and 256 counted
		// bytes.
		string longest = new string('a', 255);
		chat.SendMessage(Color.WHITE, 0, longest);
		Assert.Equal(longest, Take(chat));
		// Only the accepted message counts toward the rate check, so this immediate second send is
		// the one refused.
		chat.SendMessage(Color.WHITE, 0, longest);
		Assert.Equal("請勿快速發話。", Take(chat));
		ChannelThemeChat none;
		// Each send, refused or accepted, queued exactly one entry, so three sends leave the queue
		// empty after three takes.
		Assert.False(chat.TakeChatMessage(out none));
	}

	[Fact]
	public void RankingCommandsAreKeptAndToldInTheChatroom()
	{
		IGameClient game = UserClientFactory.CreateUserClient(null).CreateGameClient(null);
		RankingModel ranking = game.rankingModel;
		// This arrives before EnableChatroom, so its beginMessage never appears in the chat below.
		ranking.OnCommand(new Command((byte)RankingToUserCommandType.HAVE_RANKING, new HaveRankingMsg { rankName = "Cup", beginMessage = "begins" }));
		game.chatroomModel.EnableChatroom();
		ranking.OnCommand(new Command((byte)RankingToUserCommandType.USER_CURRENT_SCORE, new ScoreWithDescription { score = 40 }));
		// currentScore ends at 42: the reported 40 plus this win of 2.
		ranking.OnCommand(new Command((byte)RankingToUserCommandType.WIN_SCORE, new ScoreWithDescription { score = 2, desc = "won 2" }));
		ResultInfo result = new ResultInfo { message = "over" };
		// Index 1 is left unset, and the told line joins only the filled entries: "A，C".
		result.prizeMesssage[0] = "A";
		result.prizeMesssage[2] = "C";
		ranking.OnCommand(new Command((byte)RankingToUserCommandType.RESULT, result));

		Assert.Equal("Cup", ranking.GetRankingName());
		Assert.Equal(42u, ranking.currentScore);
		// RESULT leaves HasRanking false even though a HAVE_RANKING arrived earlier.
		Assert.False(ranking.HasRanking());
		string note = null;
		Assert.True(ranking.PopWinScoreMsg(ref note));
		Assert.Equal("won 2", note);
		// Only what came after EnableChatroom is told.
		Assert.Equal("目前積分 : 40", Take(game.chatroomModel));
		Assert.Equal("over", Take(game.chatroomModel));
		Assert.Equal("A，C", Take(game.chatroomModel));
	}

	[Fact]
	public void LongListIsSplitIntoBoundedPiecesAndJoined()
	{
		List<RemovePrizeResult> items = new List<RemovePrizeResult>();
		for (uint i = 0; i < 600; ++i)
		{
			// Every third id succeeds (0, 3, …, 597), so entry 597 is true and entry 598 is false
			// below.
			items.Add(new RemovePrizeResult { prizeId = i, isSuccess = 0 == i % 3 });
		}
		List<Command> pieces = new List<Command>();
		// Every piece is stamped with type 77, and pieces.Add collects them in send order.
		SequenceCommandSender<RemovePrizeResult, AttainIcoin> sender = new SequenceCommandSender<RemovePrizeResult, AttainIcoin>(pieces.Add, 77);
		sender.Send(items, new AttainIcoin { totalIcoin = 600, count = 7 });
		List<Command> stale = new List<Command>(pieces);
		pieces.Clear();
		// A second two-item sequence without extras, kept aside to check that a newer sequence
		// replaces the old one.
		sender.Send(items.GetRange(0, 2));

		Assert.True(2 < stale.Count);
		SequenceCommandReceiver<RemovePrizeResult, AttainIcoin> receiver = new SequenceCommandReceiver<RemovePrizeResult, AttainIcoin>();
		for (int i = 0; i < stale.Count; ++i)
		{
			Assert.Equal(77, stale[i].type);
			Assert.True(stale[i].contentLength < 1024, "piece " + i + " is " + stale[i].contentLength + " bytes");
			// Receive returns true only for the piece that completes the sequence, which is the
			// last one here.
			Assert.Equal(i == stale.Count - 1, receiver.Receive(stale[i]));
		}
		List<RemovePrizeResult> joined = new List<RemovePrizeResult>();
		receiver.AssignTo(joined);
		Assert.Equal(600, joined.Count);
		Assert.Equal(599u, joined[599].prizeId);
		Assert.True(joined[597].isSuccess);
		Assert.False(joined[598].isSuccess);
		Assert.Equal(7, receiver.GetExtends().count);

		// A newer sequence replaces the list; a piece of the older one is then ignored.
		Assert.True(receiver.Receive(pieces[0]));
		Assert.False(receiver.Receive(new Command(77, stale[0].contentData)));
		Assert.Equal(2, receiver.GetCount());
		// A sequence sent after a longer one carries none of its bytes.
		List<Command> fresh = new List<Command>();
		new SequenceCommandSender<RemovePrizeResult, AttainIcoin>(fresh.Add, 77).Send(items.GetRange(0, 2));
		Assert.Equal(fresh[0].contentLength, pieces[0].contentLength);
		// Joining onto a list that already holds more entries keeps them.
		receiver.AssignTo(joined);
		// 602 is the 600 entries already in joined plus the 2 of the newer sequence, appended with
		// ids 0 and 1.
		Assert.Equal(602, joined.Count);
		Assert.Equal(1u, joined[601].prizeId);
	}
}
