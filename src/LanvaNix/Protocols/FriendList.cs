/*
 * Carries a friend list update: a user, that user's state and a variable number of FriendData_IG
 * entries. Because the entry count varies, the class serializes by hand through Serialize and
 * Deserialize instead of a fixed field list. It writes the header fields, then a short count, then
 * each entry, and calls AdjustGtAlignment before every value on both sides so the padding lines
 * up. Deserialize must read in exactly the order Serialize writes.
 */
using System.Collections.Generic;
using System.IO;
using Bralefen.Serialization;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// フレンドリスト更新通知
    /// </summary>
    public sealed class FriendList : CustomizeSerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FriendList()
            :this(new UserName(), UserState.NONE, new List<FriendData_IG>())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FriendList(UserName user, UserState state, List<FriendData_IG> friends)
        {
            this.user = user;
            this.state = state;
            this.friends = friends;
        }

        /// <summary>
        /// ユーザー情報
        /// </summary>
        public UserName user { get; private set; }
        /// <summary>
        /// ユーザー状態
        /// </summary>
        public UserState state { get; private set; }
        /// <summary>
        /// フレンドリスト
        /// </summary>
        public List<FriendData_IG> friends { get; private set; }

        public void Serialize(Stream stream)
        {
            stream.AdjustGtAlignment(user);
            stream.Serialize(user);

            stream.AdjustGtAlignment(state);
            stream.Serialize(state);

            // The count goes out as a 16-bit value, so a list longer than 32767 entries would be
            // cast to a wrapped, negative number.
            short length = (short)friends.Count;
            stream.AdjustGtAlignment(length);
            stream.Serialize(length);

            foreach(FriendData_IG friend in friends)
            {
                stream.AdjustGtAlignment(friend);
                stream.Serialize(friend);
            }
        }

        public void Deserialize(Stream stream)
        {
            UserName user = new UserName();
            stream.AdjustGtAlignment(user);
            stream.Deserialize(ref user);

            this.user = user;

            UserState state = UserState.NONE;
            stream.AdjustGtAlignment(state);
            stream.Deserialize(ref state);

            this.state = state;

            // If the count read here is zero or negative, the loop never runs and the list is left
            // unchanged.
            short length = 0;
            stream.AdjustGtAlignment(length);
            stream.Deserialize(ref length);

            for (short i = 0; i < length; i++)
            {
                FriendData_IG friend = new FriendData_IG();
                stream.AdjustGtAlignment(friend);
                stream.Deserialize(ref friend);

                // Entries are appended to the existing list, which is not cleared first. On an
                // instance made with the parameterless constructor that list starts empty, so it
                // ends up holding just the entries read.
                friends.Add(friend);
            }
        }
    }
}
