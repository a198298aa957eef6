/*
 * Defines number wrappers for accounts, games and themes, each written as one UInt32 (4 bytes)
 * through the Serializable contract. Equality goes by number through overloaded operators, so
 * separate instances holding the same number compare equal. Each has a shared INVALID instance
 * holding uint.MaxValue, and its parameterless constructor makes a new object equal to INVALID,
 * ready for the serializer to fill.
 */
using System;
using Bralefen.Serialization;

namespace Bralefen.Types
{
    /// <summary>
    /// A user account number. Ids compare by value; INVALID is a shared instance and is never
    /// written into (reading makes new instances).
    /// </summary>
    public class AccountId : Serializable
    {
        public static readonly AccountId INVALID = new AccountId(uint.MaxValue);

        /// <summary>
        /// The serializer needs this constructor to create instances. A new object equals INVALID
        /// but is not the same reference.
        /// </summary>
        public AccountId() : this(uint.MaxValue) { }

        public AccountId(uint id)
        {
            this.id = id;
        }

        public uint id { get; private set; }

        public void GetObjectData(SerializationInfo info)
        {
            // The only member listed, so an AccountId is exactly 4 bytes on the wire.
            info.AddValue(() => id);
        }

        public override bool Equals(object obj) { return obj is AccountId && this == (AccountId)obj; }
        public override int GetHashCode() { return id.GetHashCode(); }
        public override string ToString() { return id.ToString(); }

        public static bool operator ==(AccountId lhs, AccountId rhs)
        {
            // Two nulls are equal by reference; a single null is never equal to an instance.
            return ReferenceEquals(lhs, rhs) || (!ReferenceEquals(null, lhs) && !ReferenceEquals(null, rhs) && lhs.id == rhs.id);
        }

        public static bool operator !=(AccountId lhs, AccountId rhs) { return !(lhs == rhs); }
    }

    /// <summary>
    /// A game number: the leading digits of its theme ids (theme 32010001 is of game 3201).
    /// </summary>
    public class GameId : Serializable
    {
        public static readonly GameId INVALID = new GameId(uint.MaxValue);

        /// <summary>
        /// Defaults to the INVALID number, as AccountId does.
        /// </summary>
        public GameId() : this(uint.MaxValue) { }

        public GameId(uint id)
        {
            this.id = id;
        }

        public uint id { get; private set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => id);
        }

        public override bool Equals(object obj) { return obj is GameId && this == (GameId)obj; }
        public override int GetHashCode() { return id.GetHashCode(); }
        public override string ToString() { return id.ToString(); }

        public static bool operator ==(GameId lhs, GameId rhs)
        {
            return ReferenceEquals(lhs, rhs) || (!ReferenceEquals(null, lhs) && !ReferenceEquals(null, rhs) && lhs.id == rhs.id);
        }

        public static bool operator !=(GameId lhs, GameId rhs) { return !(lhs == rhs); }
    }

    /// <summary>
    /// A theme number, game number times 10000 plus the theme's own number.
    /// </summary>
    public class ThemeId : Serializable
    {
        public const uint THEMES_PER_GAME = 10000;

        /// <summary>
        /// INVALID is the shared default that gameId checks for.
        /// </summary>
        public static readonly ThemeId INVALID = new ThemeId(uint.MaxValue);

        public ThemeId() : this(uint.MaxValue) { }

        public ThemeId(uint id)
        {
            this.id = id;
        }

        public uint id { get; private set; }

        public GameId gameId
        {
            // Integer division drops the theme's own number: 32010001 / 10000 = 3201. INVALID maps
            // to GameId.INVALID rather than uint.MaxValue / 10000 = 429496.
            get { return this == INVALID ? GameId.INVALID : new GameId(id / THEMES_PER_GAME); }
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => id);
        }

        public override bool Equals(object obj) { return obj is ThemeId && this == (ThemeId)obj; }
        public override int GetHashCode() { return id.GetHashCode(); }
        public override string ToString() { return id.ToString(); }

        public static bool operator ==(ThemeId lhs, ThemeId rhs)
        {
            // Equal when both references are the same, both null included, or when both are
            // non-null with the same id.
            return ReferenceEquals(lhs, rhs) || (!ReferenceEquals(null, lhs) && !ReferenceEquals(null, rhs) && lhs.id == rhs.id);
        }

        public static bool operator !=(ThemeId lhs, ThemeId rhs) { return !(lhs == rhs); }
    }
}
