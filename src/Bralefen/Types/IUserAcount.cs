/*
 * Holds a set of data records, each of which writes its properties to a SerializationInfo in
 * GetObjectData by passing one lambda per property. UserProfile owns a UserDomainInfo, and its
 * copy constructor builds a new one, so a copied profile never shares its domain object with the
 * source. UserClientKey is the only type here that also implements Jsonlizable, and it writes the
 * same three fields to a JsonlizationInfo under short keys.
 */
using System;
using Bralefen.Types;
using Bralefen.Serialization;

namespace Bralefen.Types
{
    /// <summary>
    /// 玩家的基本資訊。
    /// </summary>
    public class UserProfile : Serializable
    {
        /// <summary>
        /// Creates a fresh UserDomainInfo, so domainInfo is not null when a default-built profile
        /// is serialized.
        /// </summary>
        public UserProfile()
        {
            userName = String.Empty;
            nickname = String.Empty;
            accountId = AccountId.INVALID;
            zodiac = Zodiac.ARIES;
            gender = Gender.FEMALE;
            domainInfo = new UserDomainInfo();
        }

        /// <summary>
        /// Strings and the other values are assigned directly, but domainInfo is rebuilt through
        /// UserDomainInfo's copy constructor, so changing the copy's domain type or identifier
        /// leaves the source untouched. A null copy, or a copy whose domainInfo is null, throws
        /// NullReferenceException.
        /// </summary>
        public UserProfile(UserProfile copy)
        {
            userName = copy.userName;
            nickname = copy.nickname;
            accountId = copy.accountId;
            zodiac = copy.zodiac;
            gender = copy.gender;
            domainInfo = new UserDomainInfo(copy.domainInfo);
        }

        //================================================================
        // Serializable members.
        //================================================================
        public void GetObjectData(SerializationInfo info)
        {
            // userName is tagged NARROW and nickname WIDE; keep each property's StringType tag
            // when adding or reordering fields.
            info.AddValue<string>(() => userName, StringType.NARROW);
            info.AddValue<string>(() => nickname, StringType.WIDE);
            info.AddValue<AccountId>(() => accountId);
            info.AddValue<Zodiac>(() => zodiac);
            info.AddValue<Gender>(() => gender);
            info.AddValue<UserDomainInfo>(() => domainInfo);
        }

        //================================================================
        // 屬性。
        //================================================================
        public string userName { get; private set; }
        /// <summary>
        /// These setters are private, like userName's, so outside code can read the values but not
        /// change them after construction.
        /// </summary>
        public string nickname { get; private set; }
        public AccountId accountId { get; private set; }
        public Zodiac zodiac { get; private set; }
        public Gender gender { get; private set; }
        public UserDomainInfo domainInfo { get; private set; }
        public string countryCode { get; private set; }
    }

    /// <summary>
    /// 玩家所屬網域資訊。
    /// </summary>
    public class UserDomainInfo : Serializable
    {
        public UserDomainInfo()
        {
            type = WebDomainType.UNDEFINED;
            identifier = String.Empty;
        }

        /// <summary>
        /// Both fields are immutable or value-like here, so a field-by-field copy is independent of
        /// the source; a null copy throws NullReferenceException.
        /// </summary>
        public UserDomainInfo(UserDomainInfo copy)
        {
            type = copy.type;
            identifier = copy.identifier;
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue<WebDomainType>(() => type);
            info.AddValue<string>(() => identifier, StringType.NARROW);
        }

        //================================================================
        // 屬性
        //================================================================
        public WebDomainType type { set; get; }
        public string identifier { set; get; }
    }

    /// <summary>
    /// 玩家帳戶狀態資訊。
    /// </summary>
    public class UserStatus : Serializable
    {
        /// <summary>
        /// A new status is unverified, has zero counters, no monthly feed, VIP level 0 and is not
        /// muted, with DateTime.MinValue used as the time for both the feed expiry and the mute
        /// deadline.
        /// </summary>
        public UserStatus()
        {
            verified = false;
            bonusPoints = 0;
            depositTimes = 0u;
            depositRepayPoints = 0u;

            monthlyFeed = false;
            monthlyFeedExpires = DateTime.MinValue;
            vipLevel = 0;

            isMute = false;
            muteDeadline = DateTime.MinValue;
        }

        /// <summary>
        /// Every field is a value type, so assigning them one by one yields a fully independent
        /// copy.
        /// </summary>
        public UserStatus(UserStatus copy)
        {
            verified = copy.verified;
            bonusPoints = copy.bonusPoints;
            depositTimes = copy.depositTimes;
            depositRepayPoints = copy.depositRepayPoints;

            monthlyFeed = copy.monthlyFeed;
            monthlyFeedExpires = copy.monthlyFeedExpires;
            vipLevel = copy.vipLevel;

            isMute = copy.isMute;
            muteDeadline = copy.muteDeadline;
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue<bool>(() => verified);
            info.AddValue<uint>(() => bonusPoints);
            info.AddValue<uint>(() => depositTimes);
            info.AddValue<uint>(() => depositRepayPoints);

            info.AddValue<bool>(() => monthlyFeed);
            info.AddValue<DateTime>(() => monthlyFeedExpires);
            info.AddValue<byte>(() => vipLevel);
        }

        //================================================================
        // 屬性
        //================================================================
        public bool verified { set; get; }
        /// <summary>
        /// The counters are unsigned, so they never hold negatives; subtracting past zero in
        /// unchecked code wraps to a very large value.
        /// </summary>
        public uint bonusPoints { set; get; }
        public uint depositTimes { set; get; }
        public uint depositRepayPoints { set; get; }
        public bool monthlyFeed { set; get; }
        public DateTime monthlyFeedExpires { set; get; }
        public byte vipLevel { set; get; }
        public bool isMute { set; get; }
        public DateTime muteDeadline { set; get; }
    }

    /// <summary>
    /// 玩家各幣別庫存資訊。
    /// </summary>
    public class UserCredit : Serializable
    {
        /// <summary>
        /// There is no copy constructor, so copies must be made field by field; money is a signed
        /// int and can hold negative amounts.
        /// </summary>
        public UserCredit()
        {
            currencyType = CurrencyType.UNKNOWN;
            money = 0;
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue<CurrencyType>(() => currencyType);
            info.AddValue<int>(() => money);
        }


        //================================================================
        // 屬性
        //================================================================
        public CurrencyType currencyType { set; get; }
        public int money { set; get; }
    }

    /// <summary>
    /// 玩家遊戲分流資訊。
    /// </summary>
    public class UserClientKey : Serializable, Jsonlizable
    {
        /// <summary>
        /// The parameterless constructor sets the client type to UNITY, while the Int16 constructor
        /// sets it to FLASH, so the choice of constructor decides the default client type; both
        /// start variation at 0.
        /// </summary>
        public UserClientKey()
        {
            gameKind = 0;
            userClientType = UserClientType.UNITY;
            variation = 0u;
        }

        public UserClientKey(Int16 gk)
        {
            gameKind = gk;
            userClientType = UserClientType.FLASH;
            variation = 0u;
        }

        public UserClientKey(UserClientKey copy)
        {
            gameKind = copy.gameKind;
            userClientType = copy.userClientType;
            variation = copy.variation;
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue<Int16>(() => gameKind);
            info.AddValue<UserClientType>(() => userClientType);
            info.AddValue<uint>(() => variation);
        }

        /// <summary>
        /// Overload for JSON output, chosen by parameter type. The object is rooted under
        /// "userClientKey" and each property is written under a short key; for example, gameKind 5
        /// is written as "gk" with the value 5.
        /// </summary>
        public void GetObjectData(JsonlizationInfo info)
        {
            info.rootName = "userClientKey";

            info.AddValue<Int16>(() => gameKind, "gk");
            info.AddValue<UserClientType>(() => userClientType, "uct");
            info.AddValue<uint>(() => variation, "vr");
        }

        //========================================================
        // 屬性
        //========================================================
        public Int16 gameKind { set; get; }
        public UserClientType userClientType { set; get; }
        public uint variation { set; get; }
    }

    /// <summary>
    /// 玩家戰績資訊。
    /// </summary>
    public class CareerStats : Serializable
    {
        /// <summary>
        /// All three members start non-null: an UNDEFINED result, an empty MemoryStream and an
        /// empty name.
        /// </summary>
        public CareerStats()
        {
            queryResult = QueryCareerStatsResult.UNDEFINED;
            data = new System.IO.MemoryStream();
            gameName = String.Empty;
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue<QueryCareerStatsResult>(() => queryResult);
            info.AddValue<System.IO.MemoryStream>(() => data);
            info.AddValue<string>(() => gameName, StringType.NARROW);
        }

        // 屬性
        public QueryCareerStatsResult queryResult { set; get; }
        /// <summary>
        /// The getter returns the stream reference itself, so callers that write to it change the
        /// data that GetObjectData later hands on.
        /// </summary>
        public System.IO.MemoryStream data { set; get; }
        public string gameName { set; get; }
    }
} // namespace Bralefen.Types
