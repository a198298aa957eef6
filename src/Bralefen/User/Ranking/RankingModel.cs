/*
 * Client-side state for a ranking competition. OnCommand decodes each server command by its type
 * into a cached message object and forwards any readable text to the game's chat room. It also
 * tracks the current score and whether a ranking is active. Win-score descriptions are queued and
 * drained by PopWinScoreMsg. Outgoing requests are wrapped in a PASS command and sent through the
 * user client for this game's index. The message classes below define the field order used when
 * each message is serialized.
 */
using System;
using System.Collections.Generic;
using Bralefen.Common;
using LanvaNix.Protocols;
using Bralefen.Serialization;
using Bralefen.Types;
using Bralefen.User.Detail;

namespace Bralefen.User.Ranking
{
    /// <summary>
    /// Keeps only the latest object of each message kind, because each new command of that kind
    /// replaces the earlier one; the getters return those cached values.
    /// </summary>
    public class RankingModel
    {       
        public RankingModel(IUserClientSealed userClient, IGameClient gameClient)
        {
            m_userClient = userClient;
            m_gameClient = gameClient;
            currentScore = 0;           
        }
        
        #region serverPackage

        public void  OnCommand(Command command)
        {
            // The switch has no default branch, so a type outside the listed cases is ignored.
            RankingToUserCommandType commandType = (RankingToUserCommandType)command.type;

            switch (commandType)
            {
                case RankingToUserCommandType.HAVE_RANKING:
                    m_haveRankingMsg = command.ReadObject<HaveRankingMsg>();
                    // Joins the rank name and the begin message with a single space before posting
                    // them to chat.
                    OnReceiveRankingMessage(m_haveRankingMsg.rankName + " " + m_haveRankingMsg.beginMessage);                    
                    break;
                case RankingToUserCommandType.MESSAGE:
                    m_playMessage = command.ReadObject<PlayMessage>();
                    OnReceiveRankingMessage(m_playMessage.message);                    
                    break;
                case RankingToUserCommandType.RESULT:
                    m_resultInfo = command.ReadObject<ResultInfo>();
                    // A result ends the ranking, so HasRanking reports false until the next
                    // USER_CURRENT_SCORE arrives.
                    m_hasRanking = false;
                    OnReceiveRankingMessage(m_resultInfo.message);
                    // Joins prize messages 0 to 2, putting a full-width comma before each
                    // non-empty later entry. For example, ["A","","C"] gives "A，C" and
                    // ["A","B",""] gives "A，B". This needs at least three entries.
                    string messasgeBuff = m_resultInfo.prizeMesssage[0];
                    for (uint i = 1; i < 3; i++)
                    {
                        if(m_resultInfo.prizeMesssage[i].Length>0)
                        {
                            messasgeBuff += "，";
                        }
                        messasgeBuff += m_resultInfo.prizeMesssage[i];
                    }
                    OnReceiveRankingMessage(messasgeBuff);
                    break;
                case RankingToUserCommandType.TOP3:
                    // Top-three data is only cached, with no chat output; read it with
                    // GetTopPlayerInfo.
                    m_topPlayerInfo = command.ReadObject<TopPlayerInfo>();                    
                    break;
                case RankingToUserCommandType.USER_CURRENT_SCORE:
                    m_scoreWithDescription = command.ReadObject<ScoreWithDescription>();
                    // USER_CURRENT_SCORE replaces the score and marks the ranking active, while
                    // WIN_SCORE below adds to it. For example, 100 followed by a win of 25 gives
                    // 125.
                    currentScore = m_scoreWithDescription.score;
                    string strCurrentScore = "目前積分 : " + currentScore.ToString();
                    m_hasRanking = true;              
                    OnReceiveRankingMessage(strCurrentScore);
                    break;
                case RankingToUserCommandType.WIN_SCORE:
                    m_scoreWithDescription = command.ReadObject<ScoreWithDescription>();
                    currentScore += m_scoreWithDescription.score;
                    // The description is queued for PopWinScoreMsg instead of being posted to chat
                    // here.
                    m_winScoreQueue.Add(m_scoreWithDescription.desc);                    
                    break;
            }
        }

        /// <summary>
        /// Returns queued win descriptions first-in first-out; when the queue is empty it sets
        /// message to an empty string and returns false.
        /// </summary>
        public bool PopWinScoreMsg(ref string message)
        {
            if ( m_winScoreQueue.Count == 0 )
            {
                message = string.Empty;
                return false;
            }

            message = new string(m_winScoreQueue[0].ToCharArray());
            m_winScoreQueue.RemoveAt(0);
            return true;
        }
        #endregion
        
        #region Command to Game

        /// <summary>
        /// Sends a command that carries only its type byte, with no payload, wrapped for the game
        /// by SendPassCommandToGame.
        /// </summary>
        public void SendRankingCommand(UserToRankingCommandType commandType)
        {
            Command command = new Command((byte)commandType);
            
            SendPassCommandToGame(command);
           
        }
        #endregion
        
        #region get Server Message
        public string GetRankingName()
        {
            return m_haveRankingMsg.rankName;
        }
        public string GetBeginMessage()
        {
            return m_haveRankingMsg.beginMessage;
        }
        public string GetMessage()
        {
            
            return m_playMessage.message;
        }
        public string GetResultInfo()
        {
            return m_resultInfo.message;
        }
        /// <summary>
        /// Appends copies of the three cached top players to the caller's list, so later edits to
        /// the list do not touch the cache. Setting Capacity to 3 throws if the list already holds
        /// more than three items.
        /// </summary>
        public void GetTopPlayerInfo(List<PlayerInfo> topPlayerInfo)
        {
            topPlayerInfo.Capacity = 3;
            for (uint i = 0; i < 3; i++)
            {
                topPlayerInfo.Add(new PlayerInfo(m_topPlayerInfo.topPlayer[i]));
            }
        }
        public string GetRankingDesc()
        {
            return m_scoreWithDescription.desc;
        }

        /// <summary>
        /// Falls back to a fixed default address when the server sent an empty link.
        /// </summary>
        public string GetWebLink()
        {
            if (m_haveRankingMsg.webLink.Length == 0)
                return "www.gameportal.example";
            
            return m_haveRankingMsg.webLink;
        }
        #endregion

        #region Property

        /// <summary>
        /// Set from USER_CURRENT_SCORE and increased by WIN_SCORE; the constructor starts it at 0.
        /// </summary>
        public uint currentScore
        {
            get;
            set;
        }
        #endregion

        public bool HasRanking()
        {
            return m_hasRanking;
        }
        
        #region function
        /// <summary>
        /// Wraps the text in a ThemeChat with a fixed title, yellow colour, narrow-land chat type
        /// and theme ID 0, then adds it to the game client's chat room.
        /// </summary>
        public void OnReceiveRankingMessage(string message)
        {
            ThemeChat themeChat = new ThemeChat("競賽訊息", Color.YELLOW, 1, ChatType.NARROW_LAND, message, new ThemeId(0));
          
            m_gameClient.chatroomModel.AddChatMessage(themeChat);
        }
        private void SendPassCommandToGame(Command command)
        {
            // The inner command is written as an object inside a PASS command. The user client
            // receives it with the game index so it reaches this game.
            Command passCommand = new Command((byte)ProtocolToGame.PASS);
            passCommand.WriteObject(command);

            m_userClient.SendPassCommandToGame(m_gameClient.gameIndex, passCommand);
        }
        /// <summary>
        /// Replaces the cached top three with copies of the first three list entries, so the list
        /// needs at least three items.
        /// </summary>
        public void SetTopPlayersScore( List<PlayerInfo> topPlayers)
        {
            m_topPlayerInfo = new TopPlayerInfo(topPlayers);
        }
        #endregion

        private IUserClientSealed                       m_userClient;
        private IGameClient                             m_gameClient;
        private bool                                    m_hasRanking;

        private HaveRankingMsg m_haveRankingMsg;
        private PlayMessage m_playMessage;
        private ResultInfo m_resultInfo;
        private TopPlayerInfo m_topPlayerInfo;
        private ScoreWithDescription m_scoreWithDescription;
        /// <summary>
        /// Created with the field so that PopWinScoreMsg works before any WIN_SCORE arrives.
        /// </summary>
        private List<string> m_winScoreQueue = new List<string>();
    }
    #region struct bind With Server
    /// <summary>
    /// The rank name and begin message are written as wide strings and the web link as a narrow
    /// string, in that order.
    /// </summary>
    public class HaveRankingMsg : Serializable
    {
        public HaveRankingMsg()
        {
            rankName = string.Empty;
            beginMessage = string.Empty;
            webLink = string.Empty;
        }
        #region MemberVariable
        public string rankName { get; set; }
        public string beginMessage { get; set; }
        public string webLink { get; set; }
        #endregion

        #region function
        /// <summary>
        /// Resets the same three fields to empty strings, as the constructor does.
        /// </summary>
        public void clear()
        {
            rankName = string.Empty;
            beginMessage = string.Empty;
            webLink = string.Empty;
        }

        #endregion

        #region serialization
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => this.rankName, StringType.WIDE);
            info.AddValue(() => this.beginMessage, StringType.WIDE);
            info.AddValue(() => this.webLink, StringType.NARROW);

        }

        #endregion
    }

    public class PlayMessage : Serializable
    {
        public PlayMessage()
        {
            message = string.Empty;
        }
        #region public variable

        public string message { get; set; }

        #endregion

        #region function
        public void clear()
        {
            message = string.Empty;
        }
        #endregion

        #region serialization
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => this.message, StringType.WIDE);            
        }
        #endregion
    }

    
    /// <summary>
    /// Used by both USER_CURRENT_SCORE and WIN_SCORE: the first reads score as a total, the second
    /// as a gain, and WIN_SCORE also uses desc.
    /// </summary>
    public class ScoreWithDescription : Serializable
    {
        public ScoreWithDescription()
        {
            arcadeNo = 0;
            score = 0;
            desc = string.Empty;
        }
        #region public variable
        public uint arcadeNo
        {
            get;
            set;
        }
        public uint score
        {
            get;
            set;
        }
        public string desc
        {
            get;
            set;
        }
        #endregion
        #region function
        public void clear()
        {
            arcadeNo = 0;
            score = 0;
            desc = string.Empty;
        }

        #endregion
        #region serization
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => this.arcadeNo);
            info.AddValue(() => this.score);
            info.AddValue(() => this.desc, StringType.WIDE);

        }       

        #endregion
    }

    public class PlayerInfo : Serializable
    {
        public PlayerInfo()
        {
            accountId = 0;
            nickname = string.Empty;
            score = 0;
        }
        /// <summary>
        /// Builds a new nickname string from the source's characters and copies the two numbers.
        /// </summary>
        public PlayerInfo(PlayerInfo copy)
        {
            accountId = copy.accountId;
            score = copy.score;
            nickname = new string(copy.nickname.ToCharArray());
        }
        #region public variable
        public uint accountId
        {
            get;
            set;
        }

        public string nickname
        {
            get;
            set;
        }
        public uint score
        {
            get;
            set;
        }
        #endregion
        #region serialization
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => this.accountId);
            info.AddValue(() => this.nickname, StringType.WIDE);            
            info.AddValue(() => this.score);

        }        
        #endregion
    }

    /// <summary>
    /// Holds exactly three player slots. The default constructor leaves the slots null, while the
    /// list constructor fills them with copies.
    /// </summary>
    public class TopPlayerInfo : Serializable
    {
        public TopPlayerInfo()
        {
            topPlayer = new PlayerInfo[3];
        }

        public TopPlayerInfo(List<PlayerInfo> topPlayers)
        {
            topPlayer = new PlayerInfo[3];
            for (int i = 0; i < 3; i++)
            {
                topPlayer[i] = new PlayerInfo(topPlayers[i]);
            }
        }

        public PlayerInfo[] topPlayer { get; set; }

        #region function
        /// <summary>
        /// Writes through each of the three slots, so it needs all three entries to exist.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < 3; i++)
            {
                topPlayer[i].accountId = 0;
                topPlayer[i].score = 0;
                topPlayer[i].nickname = string.Empty;
            }
        }
        #endregion

        #region serialization
        public void GetObjectData(SerializationInfo info)
        {
            // The array is written with a fixed count of 3.
            info.AddValue(() => this.topPlayer, 3);
        }
        #endregion
    }

    public class ResultInfo : Serializable
    {
        public ResultInfo()
        {
            message = string.Empty;
            // Starts with three empty entries, the count that OnCommand's RESULT branch reads.
            prizeMesssage = new string[3];
            for (int i = 0; i < 3; i++)
            {
                prizeMesssage[i] = string.Empty;
            }
        }

        public string message { get; set; }
        public string[] prizeMesssage { get; set; }

        #region serialization
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => this.message, StringType.WIDE);            
            // Every prize message in the array is written as a wide string after the main message.
            info.AddValue(() => this.prizeMesssage, StringType.WIDE);            
        }
        #endregion
    }
    #endregion
}
