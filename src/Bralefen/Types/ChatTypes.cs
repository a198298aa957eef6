/*
 * Defines chat limits and the chat payload types: a too-fast notice, a forbid notice, an RGBA
 * color, a theme chat line, and a channel key with equality and ordering. Each Serializable type
 * feeds its properties to SerializationInfo in GetObjectData, with text marked as wide strings.
 * ChannelThemeChat only pairs a ThemeChat with its ChannelId and is not serialized itself.
 */
namespace Bralefen.Types
{
	using System;
	using System.Linq.Expressions;
	using Ishtar;
	using Bralefen.Serialization;
	using Bralefen.Protocols;

	/// <summary>
	/// 聊天類型
	/// </summary>
	public class ChatTypes
	{
		public const uint MAX_CHAT_LENGTH = 255;
		public const uint RECENT_CHAT_MAX_COUNT = 15;
		/// <summary>
		/// The constants ending in _SECOND count seconds, while
		/// MIN_SEND_MESSAGE_DELAY_IN_MILLISECOND counts milliseconds. Comparing the two needs a
		/// factor of 1000.
		/// </summary>
		public const uint RAPID_DURATION_SECOND = 5;//疊字訊息發送間隔下限
		public const uint LOUD_DELAY_SECOND = 60;//大聲公訊息發送間隔下限
		public const uint REPEAT_MESSAGE_EXPIRED_TIME = 5000;//重複訊息檢查的有效時間
		public const uint INVALID_GUILD_ID = 0;//無效的公會ID
		public const int MIN_SEND_MESSAGE_DELAY_IN_MILLISECOND = 500; //發送訊息的下限0.5秒
		public const int MAX_RECORD_LENGTH = 5; //最大記錄條目數量
	}

	/// <summary>
	/// Notice that chat in a theme came too fast. The default instance carries ThemeId.INVALID and
	/// a duration of zero.
	/// </summary>
	public class ChatTooFast : Serializable
	{
		public ChatTooFast() : this(ThemeId.INVALID, 0)
		{
			// Implicit
		}
		
		public ChatTooFast(ThemeId themeId, uint duration) : base()
		{
			this.themeId = themeId;
			this.duration = duration;
		}
		
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.themeId);
			info.AddValue(()=>this.duration);
		}

		public ThemeId themeId { get; private set; }
		public uint duration { get; private set; }
	}

	public class ChatForbidData : Serializable
	{
		public ChatForbidData() : this(ThemeId.INVALID, ChatForbid.RESERVED, string.Empty)
		{
			// Implicit
		}
		
		/// <summary>
		/// Defaults reservedString to empty rather than null.
		/// </summary>
		public ChatForbidData(ThemeId themeId, ChatForbid reason) : this(themeId, reason, string.Empty)
		{
		}
		
		public ChatForbidData(ThemeId themeId, ChatForbid reason, string reservedString) : base()
		{
			this.themeId = themeId;
			this.reason = reason;
			this.reservedString = reservedString;
		}
		
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.themeId);
			info.AddValue(()=>this.reason);
			info.AddValue(()=>this.reservedString, StringType.WIDE);
		}

		public ThemeId themeId { get; private set; }
		public ChatForbid reason { get; private set;}
		public string reservedString { get; private set; }
	}

	public class Color : Serializable
	{
		// 聊天輔助使用
		public static readonly Color RED = new Color(0xFD, 0x5B, 0x5B, 0xFF);
		public static readonly Color ORANGE = new Color(0xFF, 0x91, 0x23, 0xFF);
		public static readonly Color YELLOW = new Color(0xFF, 0xFF, 0x00, 0xFF);
		public static readonly Color WHITE = new Color(0xFF, 0xFF, 0xFF, 0xFF);
		public static readonly Color CHAT_WHITE = new Color(0xE6, 0xE6, 0xE6, 0xFF);
		public static readonly Color GREEN = new Color(0x73, 0xFF, 0x00, 0xFF);
		public static readonly Color BLUE = new Color(0x28, 0x78, 0xFF, 0xFF);

		public Color() : this(0, 0, 0, 0)
		{
			// Implicit
		}
		
		/// <summary>
		/// Alpha becomes 0 here, not 0xFF. For example, new Color(0xFF, 0xFF, 0xFF) matches WHITE
		/// in red, green and blue but differs in alpha.
		/// </summary>
		public Color(byte red, byte green, byte blue) : this(red, green, blue, 0)
		{
			// Implicit
		}
		
		public Color(byte red, byte green, byte blue, byte alpha) : base()
		{
			this.red = red;
			this.green = green;
			this.blue = blue;
			this.alpha = alpha;
		}
		
		public void GetObjectData(SerializationInfo info)
		{
			// Alpha is written first, then red, green and blue. This differs from the
			// constructor's argument order.
			info.AddValue(()=>this.alpha);
			info.AddValue(()=>this.red);
			info.AddValue(()=>this.green);
			info.AddValue(()=>this.blue);
		}

		public byte red { get; private set; }
		public byte green { get; private set; }
		public byte blue { get; private set; }
		public byte alpha { get; private set; }
	}

	public class ThemeChat : Serializable
	{
		/// <summary>
		/// Default chat uses empty text, WHITE, emotion 0, type 0 and ThemeId.INVALID.
		/// </summary>
		public ThemeChat() : this(string.Empty, Color.WHITE, 0, 0, string.Empty, ThemeId.INVALID)
		{
			// Implicit
		}
		
		public ThemeChat(string nickname, Color color, byte emotion, ChatType type, string message) : this(nickname, color, emotion, type, message, ThemeId.INVALID)
		{
			// Implicit
		}
		
		public ThemeChat(string nickname, Color color, byte emotion, ChatType type, string message, ThemeId themeId) : base()
		{
			// Every other constructor chains here. So each new chat starts with reserved at 0,
			// style at NORMAL and sendFromMe false until a caller changes them.
			this.reserved = 0;
			this.nickname = nickname;
			this.color = color;
			this.emotion = emotion;
			this.type = type;
			this.message = message;
			this.themeId = themeId;
			this.style = ChatStyle.NORMAL;
			this.sendFromMe = false;
		}
		
		/// <summary>
		/// A proclamation becomes an ANNOUNCE with a fixed system-announcement sender and emotion
		/// 1. Its style then replaces the NORMAL that the chained constructor set.
		/// </summary>
		public ThemeChat(Proclaim proclaim) 
			: this("系統公告", proclaim.color, (byte)0x01, ChatType.ANNOUNCE, proclaim.message)
		{
			style = (ChatStyle)proclaim.style;
		}
		
		/// <summary>
		/// Only ServiceType.ADMIN promotes the type to MASTER_ANNOUNCE; any other service stays
		/// ANNOUNCE. Emotion is 0, and the style comes from the announcement.
		/// </summary>
		public ThemeChat(ServiceType serviceType, AnnounceContent announce)
			: this(announce.sender, announce.color, (byte)0x00, ChatType.ANNOUNCE, announce.message)
		{
			if (serviceType == ServiceType.ADMIN)
			{
				type = ChatType.MASTER_ANNOUNCE;
			}
			style = (ChatStyle)announce.style;
		}

		/// <summary>
		/// System messages always use the fixed system-message sender name and YELLOW.
		/// </summary>
		public static ThemeChat CreateSystemMessage(ChatType chatType, string message, ThemeId themeId)
		{
			return new ThemeChat("系統訊息", Color.YELLOW, 0, chatType, message, themeId);
		}
		
		/// <summary>
		/// sendFromMe is not passed to info, so it stays a local flag.
		/// </summary>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.reserved);
			info.AddValue(()=>this.nickname, StringType.WIDE);
			info.AddValue(()=>this.color);
			info.AddValue(()=>this.emotion);
			info.AddValue(()=>this.type);
			info.AddValue(()=>this.message, StringType.WIDE);
			info.AddValue(()=>this.themeId);
			info.AddValue(()=>this.style);
		}

		public uint reserved { get; set; }
		public string nickname { get; private set; }
		public Color color { get; private set; }
		public byte emotion { get; private set; }
		public ChatType type { get; private set;}
		public string message { get; private set; }
		public ThemeId themeId { get; private set; }
		public ChatStyle style { get; private set; }
		public bool sendFromMe { get; set; }
	}

	
	/// <summary>
	/// 頻道識別結構
	/// </summary>
	public class ChannelId : Serializable
	{
		public ChannelId()
		{
			type = ChannelType.UNDEF_CHANNEL;
			id = 0; 
		}
		
		public ChannelId(ChannelType type, uint id)
		{
			this.type = type;
			this.id = id;
		}
		
		/// <summary>
		/// Any non-ChannelId object, including null, gives false. Otherwise the comparison falls to
		/// operator ==, which compares id and type.
		/// </summary>
		public override bool Equals(System.Object obj)
		{
			return obj is ChannelId && this == (ChannelId)obj;
		}
		
		public override System.Int32 GetHashCode()
		{
			// Puts type in the top byte, XORed with id. For example, type 2 and id 5 give
			// 0x02000005. Pairs that are equal under == get equal hashes.
			return (int)(id ^ ((uint)type << 24));
		}
		
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.type);
			info.AddValue(()=>this.id);
		}

		public ChannelType type { get; private set; }
		public uint id { get; private set; }
		
		/// <summary>
		/// Orders by id first and uses type only to break ties. For example, id 3 comes before id 5
		/// whatever the types are. Both operands must be non-null, since their members are read
		/// directly.
		/// </summary>
		public static bool operator <(ChannelId lhs, ChannelId rhs)
		{
            if (lhs.id == rhs.id)
            {
                return lhs.type < rhs.type;
            }
            else
            {
                return lhs.id < rhs.id;
            }
		}
		
		/// <summary>
		/// True only when the two values differ and are not less. For example, equal ids and types
		/// give false both ways.
		/// </summary>
		public static bool operator >(ChannelId lhs, ChannelId rhs)
		{
			return lhs != rhs && !(lhs < rhs);
		}
		
		public static bool operator ==(ChannelId lhs, ChannelId rhs)
		{
			// The same reference, including two nulls, counts as equal. A single null counts as
			// unequal.
			if (System.Object.ReferenceEquals(lhs, rhs)) return true;
			if (System.Object.ReferenceEquals(lhs, null) || System.Object.ReferenceEquals(rhs, null)) return false;
			return lhs.id == rhs.id && lhs.type == rhs.type;
		}
		
		public static bool operator !=(ChannelId lhs, ChannelId rhs)
		{
			return !(lhs == rhs);
		}
	}

	/// <summary>
	/// 頻道聊天資訊
	/// </summary>
	public class ChannelThemeChat
	{
		/// <summary>
		/// Builds a fresh default ThemeChat and ChannelId so that neither property starts out null.
		/// </summary>
		public ChannelThemeChat() : this(new ThemeChat(), new ChannelId())
		{
			// Implicit
		}
		
		public ChannelThemeChat(ThemeChat chatMessage, ChannelId channelId)
		{
			this.chatMessage = chatMessage;
			this.channelId = channelId;
		}
		
		public ThemeChat chatMessage { get; private set;}
		public ChannelId channelId { get; private set; }
	}
}
