/*
 * Protocol objects are written to bytes by wrapping them in a Command, whose contentData and
 * contentLength hold the encoding, and are read back with ReadObject; tests compare against bytes
 * built by hand. Multi-byte numbers appear little-endian and strings carry a two-byte length,
 * except in the C-struct layouts, whose fixed fields are padded to alignment. Jsonlization turns
 * the same kind of objects into a JSONObject tree and back. Serializer.stringEncoding is a static
 * setting that one test changes and restores, and WriteFrame/ReadFrame move whole Commands through
 * a stream.
 */
using System;
using System.IO;
using Bralefen;
using Bralefen.Common;
using Bralefen.Serialization;
using Bralefen.Types;
using Bralefen.User.Finance;
using Bralefen.User.Message;
using LanvaNix.Protocols;
using Xunit;

// Protocol classes written by Serializer/Command/Jsonlization and read back, byte for byte.
public class WireFormatTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so the engine is cleaned before each one.
	/// </summary>
	public WireFormatTests()
	{
		EngineReset.Clean();
	}

	/// <summary>
	/// Each int is cut to its low byte, so chars such as 'I' and hex values can be mixed in one
	/// list.
	/// </summary>
	static byte[] Bytes(params int[] values)
	{
		return Array.ConvertAll(values, v => (byte)v);
	}

	[Fact]
	public void SerializableIsPackedInGetObjectDataOrder()
	{
		Command command = new Command(1, new Bralefen.Protocols.RequestTransferContent(7, "IG_A"));
		// baseId 7 takes four bytes, followed by the length 4 in two bytes and the four chars of
		// "IG_A" with no terminator.
		Assert.Equal(Bytes(7, 0, 0, 0, 4, 0, 'I', 'G', '_', 'A'), command.contentData);
		Bralefen.Protocols.RequestTransferContent read = command.ReadObject<Bralefen.Protocols.RequestTransferContent>();
		Assert.Equal(7u, read.baseId);
		Assert.Equal("IG_A", read.gameName);
	}

	[Fact]
	public void FixedArrayHasNoCountAndListHasOne()
	{
		// The fixed array's 28 bytes carry no count in front.
		Assert.Equal(28, new Command(1, new ReqPrizeIds()).contentLength);
		RemovePrizeResultInfo info = new RemovePrizeResultInfo();
		info.resultList.Add(new RemovePrizeResult { prizeId = 5, isSuccess = true });
		Command command = new Command(1, info);
		// The list is the two-byte count 1, prizeId 5 in four bytes, then isSuccess as the single
		// byte 1.
		Assert.Equal(Bytes(1, 0, 5, 0, 0, 0, 1), command.contentData);
		Assert.Equal(5u, command.ReadObject<RemovePrizeResultInfo>().resultList[0].prizeId);
	}

	[Fact]
	public void GtSerializableIsAlignedLikeACStruct()
	{
		// UserName: nickname[15], pad, accountId; guildID; guildName[12]; two shorts; one byte; tail pad to 4.
		byte[] wire = new byte[44];
		Bytes('A', 'n', 'n').CopyTo(wire, 0);
		wire[16] = 5;
		wire[20] = 9;
		Bytes('C', 'a', 't', 's').CopyTo(wire, 24);
		wire[36] = 30;
		wire[38] = 4;
		wire[40] = 70;
		PlayerBaseData data = new Command(1, wire).ReadObject<PlayerBaseData>();
		Assert.Equal("Ann", data.toUser.nickname);
		Assert.Equal(5u, data.toUser.accountId.id);
		Assert.Equal(9, data.guildID);
		Assert.Equal("Cats", data.guildName);
		Assert.Equal(30, data.maxFriend);
		Assert.Equal(4, data.maxGroup);
		Assert.Equal(70, data.sexual);
		// Writing the read object back gives the same 44 bytes, padding included.
		Assert.Equal(wire, new Command(1, data).contentData);
	}

	[Fact]
	public void CustomizeSerializableWritesItsOwnAlignedLayout()
	{
		TalkData talk = new TalkData();
		talk.fromUser = new UserName("Bob", new AccountId(2));
		talk.state = UserState.LOGIN;
		talk.color = 3;
		talk.content = "hello";
		byte[] wire = new Command(1, talk).contentData;
		// Fixed fields take 52 bytes: accountId 2 sits at offset 16, the byte at 40 holds 1 for
		// LOGIN, and the content length 5 is at 46.
		Assert.Equal(52, wire.Length);
		Assert.Equal(2, wire[16]);
		Assert.Equal(1, wire[40]);
		Assert.Equal(5, wire[46]);
		TalkData read = new Command(1, wire).ReadObject<TalkData>();
		Assert.Equal("Bob", read.fromUser.nickname);
		Assert.Equal(UserState.LOGIN, read.state);
		Assert.Equal(3, read.color);
		Assert.Equal("hello", read.content);
	}

	[Fact]
	public void JsonlizableGoesUnderItsRootAndShortKeys()
	{
		ScratchCardClaimAllPermission permit = new ScratchCardClaimAllPermission();
		permit.result = 3;
		permit.rest.firstVisit = "YES";
		permit.rest.totalCards = 2;
		ScratchCardCategory category = new ScratchCardCategory();
		category.amount = 10;
		category.isRare = true;
		category.total = 4;
		permit.prizeList.Add(category);
		JSONObject tree = Jsonlization.Jsonlize(permit);
		string json = tree.ToString();
		// Keys are short names under the root "permit"; the unset hm string still appears, as "".
		Assert.Equal("{\"permit\":{\"rt\":3,\"rs\":{\"ft\":\"YES\",\"hm\":\"\",\"tc\":2},"
			+ "\"pl\":[{\"am\":10,\"cd\":\"2,0\",\"isRare\":true,\"total\":4}]}}", json);
		ScratchCardClaimAllPermission read = new ScratchCardClaimAllPermission();
		Jsonlization.Dejsonlize(tree, read);
		Assert.Equal(3, read.result);
		Assert.Equal(2u, read.rest.totalCards);
		Assert.Equal("2,0", read.prizeList[0].code.ToString());
		Assert.True(read.prizeList[0].isRare);
		Assert.Equal(4, read.prizeList[0].total);
	}

	[Fact]
	public void NarrowStringsFollowBig5AndWideStringsAreUtf16()
	{
		SerializationStringEncoding old = Serializer.stringEncoding;
		// Changed only inside try, and restored in finally because the setting is static.
		Serializer.stringEncoding = SerializationStringEncoding.BIG5;
		try
		{
			Command narrow = new Command(1, new TargetUser("中文", new AccountId(3)));
			// The length 4 counts bytes (two chars of two bytes each), then come the four encoded
			// bytes and accountId 3.
			Assert.Equal(Bytes(4, 0, 0xA4, 0xA4, 0xA4, 0xE5, 3, 0, 0, 0), narrow.contentData);
			TargetUser user = narrow.ReadObject<TargetUser>();
			Assert.Equal("中文", user.nickname);
			Assert.Equal(3u, user.accountId.id);

			// A whisper's length counts the bytes that go on the wire, so what follows stays aligned.
			TalkData talk = new TalkData();
			talk.content = "你好嗎";
			MemoryStream stream = new MemoryStream();
			talk.Serialize(stream);
			// The 7 written right after the whisper reads back as 7 only if Deserialize consumes
			// exactly the bytes Serialize wrote.
			stream.Serialize(7);
			stream.Position = 0;
			TalkData read = new TalkData();
			read.Deserialize(stream);
			int next = 0;
			stream.Deserialize(ref next);
			Assert.Equal("你好嗎", read.content);
			Assert.Equal(7, next);
		}
		finally
		{
			Serializer.stringEncoding = old;
		}
		Command wide = new Command(1, new Proclaim("中文"));
		// The wide length 2 counts chars, and each char is written UTF-16 little-endian: U+4E2D
		// becomes 2D 4E. Only the first seven bytes are compared.
		Assert.Equal(Bytes(2, 0, 0x2D, 0x4E, 0x87, 0x65, 0xFF), wide.contentData[0..7]);
		Assert.Equal("中文", wide.ReadObject<Proclaim>().message);
	}

	[Fact]
	public void NestedCommandIsTypeLengthContent()
	{
		Command outer = new Command(136, new Command(9, 0x01020304));
		// The inner command appears as its type 9 in one byte, its length 4 in two bytes, then
		// 0x01020304 as 4,3,2,1.
		Assert.Equal(Bytes(9, 4, 0, 4, 3, 2, 1), outer.contentData);
		MemoryStream stream = new MemoryStream();
		Command.WriteFrame(stream, outer);
		stream.Position = 0;
		Command inner = Command.ReadFrame(stream).ReadObject<Command>();
		Assert.Equal(9, inner.type);
		Assert.Equal(0x01020304, inner.ReadInt32());
		// Once the only frame has been read, ReadFrame returns null.
		Assert.Null(Command.ReadFrame(stream));
	}
}
