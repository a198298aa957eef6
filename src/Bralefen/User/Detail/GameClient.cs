/*
 * Tracks one client's membership in a single game through a small state machine and relays traffic
 * between the owning UserClient and the caller's IGameClientCallbacks. Join, JoinGameByIp, Leave
 * and Expel move the state forward and hand the request to UserClient. UserClient's notifications
 * (OnJoinedGame, OnLeftGame, OnCommand, OnUserDisconnecting) check the state, update it and invoke
 * the matching callback. Exceptions thrown by callbacks go to the registered exception handler
 * when one is set, otherwise they are only traced. Two keep-alive timers, started at construction,
 * pace outgoing keep-alives and detect silence.
 */
using System;
using System.Net;

using Bralefen.Common;
using Bralefen.User.Chatroom;
using Bralefen.User.Ranking;
using Bralefen.Types;
using Ishtar;
using Ishtar.Chrono;

namespace Bralefen.User.Detail
{
  /// <summary>  
  ///
  /// Implementation of IGameClient.
  ///
  /// </summary>
  internal sealed class GameClient : IGameClient
  {
    UserClient m_userClient;
    IGameClientCallbacks m_callbacks;
    IPEndPoint m_ipEndpoint;
    ChatroomSdkModel m_chatroom;
    RankingModel m_ranking;

    /// <summary>
    /// Paces outgoing keep-alives in SendKeepAlive, while m_keepAliveTimeout is polled by
    /// IsKeepAliveTimeout; each is restarted when it fires.
    /// </summary>
    TimedBool m_sendKeepAlive = new TimedBool();
    TimedBool m_keepAliveTimeout = new TimedBool();

    /// <summary>
    /// Transitions used below: INITIAL to JOINING on a join request, JOINING to JOINED or
    /// JOIN_FAILED on the permit, JOINED to LEAVING on leave or expel, and any state but LEFT to
    /// LEFT in OnLeftGame.
    /// </summary>
    enum State : byte
    {
      INITIAL,
      JOINING,
      JOIN_FAILED,
      JOINED,
      LEAVING,
      LEFT,
    }

    State m_state;
    /// <summary>
    /// Holds the state that the last successful CompareExchange replaced; nothing else writes it.
    /// </summary>
    State m_preState;

    public GameClient(UserClient userClient, IGameClientCallbacks callbacks)
    {
      m_userClient = userClient;
      m_callbacks = callbacks;

      gameId    = GameId.INVALID;
      themeId   = ThemeId.INVALID;
      joinResult  = UserJoinGameResult.UNDEF;
      leaveReason = LeaveGameReason.UNDEF;

      expelReason = LeaveGameReason.UNDEF;

      // Both timers start here rather than at join, so the first interval counts from
      // construction.
      m_sendKeepAlive.Start(userClient.GetThemeKeepAliveSendInterval());
      m_keepAliveTimeout.Start(userClient.GetThemeKeepAliveTimeout());

      m_chatroom = new ChatroomSdkModel(userClient, this);
      m_ranking = new RankingModel(userClient, this);
    }

    public GameId gameId { get; private set; }

    public uint gameIndex { get; private set; }

    public ThemeId themeId { get; private set; }

    public string themeName { get; private set; }

    public string themeTitle { get; private set; }

    public UserJoinGameResult joinResult { get; private set; }

    public LeaveGameReason leaveReason { get; private set; }

    public LeaveGameReason expelReason { get; private set; }

    public bool IsJoined()
    {
      return State.JOINED == m_state;
    }

    public bool IsLeft()
    {
      return State.LEFT == m_state;
    }

    public void MainProcess()
    {

    }

    /// <summary>
    /// Moves INITIAL to JOINING and stores the requested theme name before passing the request to
    /// UserClient; OnJoinedGame later resolves JOINING.
    /// </summary>
    public void Join(string themeName, ReleaseVersion version)
    {
      if (CompareExchange(State.JOINING, State.INITIAL) != State.INITIAL) {
        Tracer.WriteWarn("A GameClient can not join more than once");
        Tracer.WriteInfo("themeName: " + GetRemoteName());
      }
      this.themeName = themeName;
      m_userClient.JoinGame(this, version);
    }

    /// <summary>
    /// Acts only from JOINED; the client then stays in LEAVING until OnLeftGame sets LEFT.
    /// </summary>
    public void Leave()
    {
      if (CompareExchange(State.LEAVING, State.JOINED) != State.JOINED) {
        Tracer.WriteWarn("State is not JOINED");
        Tracer.WriteInfo("themeName: " + GetRemoteName() + " state: " + m_state);
        return;
      }
      m_userClient.LeaveGame(this, UserDisconnectReason.USER_CALL_DISCONNECT);
    }

    /// <summary>
    /// Copies the ids and title from the permit whatever the result, then branches: SUCCESS moves
    /// JOINING to JOINED and calls OnJoined, any other result moves it to JOIN_FAILED and calls
    /// OnJoinFailed; if the state is not JOINING, neither callback runs.
    /// </summary>
    public void OnJoinedGame(PermitJoinGameContent permit)
    {
      Assert.IsTrue(()=> GameId.INVALID == gameId);
      Assert.IsTrue(()=> ThemeId.INVALID == themeId);
      // join success
      uint gameIndex = permit.gameIndex;

      UserJoinGameResult result = permit.result;
      this.joinResult = result;
      this.gameId = permit.themeId.gameId;
      this.themeId = permit.themeId;
      this.themeTitle = permit.themeTitle;
      State preState = State.INITIAL;
      // Both enums are compared through their byte values.
      if ((byte)result == (byte)UserJoinGameResult.SUCCESS) {
        Assert.IsTrue(()=>(ThemeId.INVALID == themeId) || (themeName == permit.themeName));
        this.themeName = permit.themeName;
        preState = CompareExchange(State.JOINED, State.JOINING);
        if (preState != State.JOINING) {
          Tracer.WriteWarn("State is not JOINING");
          Tracer.WriteInfo(" themeName: " + GetRemoteName() + " state: " + m_state);
          return;
        }
        // gameIndex is stored only on success; SendCommand uses it to address the game.
        this.gameIndex = gameIndex;
        try { m_callbacks.OnJoined(); } catch (Exception e) {
          if (m_exceptionHandler != null) {
            m_exceptionHandler(e);
          } else {
            Tracer.WriteError("Callbacks OnJoined() throws");
            Tracer.WriteInfo("themeName: " + GetRemoteName());
          }
        };
      } else {
        preState = CompareExchange(State.JOIN_FAILED, State.JOINING);
        if (preState != State.JOINING) {
          Tracer.WriteWarn("State is not JOINING");
          Tracer.WriteInfo("themeName: " + GetRemoteName() + "state: " + m_state);
          return;
        }
        try { m_callbacks.OnJoinFailed(); } catch (Exception e) {
          if (m_exceptionHandler != null) {
            m_exceptionHandler(e);
          } else {
            Tracer.WriteError("Callbacks OnJoinFailed() throws");
          }
        };
      }
    }

    /// <summary>
    /// Returns early once LEFT, so OnLeft fires at most once per client. A USER_DISCONNECT reason
    /// arriving outside LEAVING is only traced, and any earlier state is moved straight to LEFT.
    /// </summary>
    public void OnLeftGame(LeaveGameReason reason)
    {
      if (m_state == State.LEFT) {
        Tracer.WriteError("Callbacks OnJoinFailed() throws");
        Tracer.WriteInfo("themeName: " + GetRemoteName() + " leaveGameReason: " + reason);
        return;
      }
      if ((byte)reason == (byte)LeaveGameReason.USER_DISCONNECT) {
        if (m_state != State.LEAVING) {
          Tracer.WriteWarn("User request to leave, but state is not LEAVING");
          Tracer.WriteInfo("themeName " + GetRemoteName() + " state: " + m_state);
        }
      }
      m_state = State.LEFT;
      this.leaveReason = reason;
      try { m_callbacks.OnLeft(); } catch (Exception e) {
        if (m_exceptionHandler != null) {
          m_exceptionHandler(e);
        } else {
          Tracer.WriteError("Callbacks OnLeft throws");
          Tracer.WriteInfo("themeName: " + GetRemoteName() + " leaveGameReason: " + leaveReason);
        }
      };
    }

    /// <summary>
    /// Commands are handed to the callbacks only while JOINED; otherwise they are dropped after a
    /// warning.
    /// </summary>
    public void OnCommand(Command command)
    {
      if (m_state != State.JOINED) {
        Tracer.WriteWarn(m_userClient.nickname + " STATE_JOINED !=" + m_state);
        return;
      }
      try { m_callbacks.OnCommand(command); } 
      catch(Exception e)
      {
        if (m_exceptionHandler != null)
        {
          m_exceptionHandler(e);
        }
        else 
        {
          Tracer.WriteError("IGameClientCallbacks::OnCommand() throws");
          Tracer.WriteInfo("themeName: " + GetRemoteName() + " command: " + command.GetType());
          Tracer.WriteInfo(e.Message);
        }
      };
    }

    /// <summary>
    /// Goes through LEAVING before calling OnLeftGame, so its USER_DISCONNECT check sees LEAVING
    /// and stays silent; a client not in JOINED is left untouched.
    /// </summary>
    public void OnUserDisconnecting()
    {
      if (CompareExchange(State.LEAVING, State.JOINED) != State.JOINED) {
        return;
      }
      OnLeftGame(LeaveGameReason.USER_DISCONNECT);
    }

    /// <summary>
    /// Does nothing unless JOINED. A contentLength of 2057 or more is traced as an error (2056
    /// passes), and the command is then sent either way.
    /// </summary>
    public void SendCommand(Command command)
    {
      if (m_state != State.JOINED) {
        return;
      }
      if (2056 < command.contentLength) {
        Tracer.WriteError("Command content is too large");
        Tracer.WriteInfo("command " + command.GetType());
      }
      m_userClient.SendCommandToGame(gameIndex, command);
    }

    /// <summary>
    /// Does not consult the join state.
    /// </summary>
    public void SendCommandToService(ServiceType serviceType, Command command)
    {
      m_userClient.SendCommandToService(serviceType, command);
    }

    public ChatroomSdkModel chatroomModel
    {
      get { return m_chatroom; }
    }

    public RankingModel rankingModel
    {
      get { return m_ranking; }
    }

    /// <summary>
    /// Plain compare-and-set that returns the state found before the call; callers detect success
    /// by comparing the result with comparand. Example: with m_state JOINED,
    /// CompareExchange(LEAVING, JOINED) returns JOINED and leaves LEAVING; with m_state LEFT it
    /// returns LEFT and changes nothing.
    /// </summary>
    State CompareExchange(State value, State comparand)
    {
      if (m_state != comparand)
      {
        return m_state;
      }
      m_preState = m_state;
      m_state = value;
      return m_preState;
    }

    /// <summary>
    /// Gives trace messages a label: the theme name if set, else the endpoint, else an empty
    /// string.
    /// </summary>
    string GetRemoteName()
    {
      if (!string.IsNullOrEmpty(themeName))
      {
        return themeName;
      }
      else if (m_ipEndpoint != null)
      {
        return m_ipEndpoint.ToString();
      }
      return string.Empty;
    }

    public void JoinGameByIp(IPEndPoint ipEndpoint, ReleaseVersion version)
    {
      if (CompareExchange(State.JOINING, State.INITIAL) != State.INITIAL) {
        Tracer.WriteWarn("A GameClient can not join more than once");
        Tracer.WriteInfo("themeName: " + GetRemoteName());
      }

      // A separate copy of the endpoint is kept so GetRemoteName can label traces when no theme
      // name is known.
      m_ipEndpoint = new IPEndPoint(ipEndpoint.Address, ipEndpoint.Port);
      m_userClient.JoinGameByIp(this, version, ipEndpoint);
    }

    /// <summary>
    /// Meant to be polled: sends only when the timer reports true, then restarts it so the next
    /// send waits a full interval.
    /// </summary>
    public void SendKeepAlive()
    {
      if (!m_sendKeepAlive.ToBool())
      {
        return;
      }

      m_userClient.SendThemeKeepAliveToBase(themeName, gameIndex);
      m_sendKeepAlive.Restart();
    }

    /// <summary>
    /// Restarts the timer when it reports true, so repeated polling yields true once per timeout
    /// period rather than continuously.
    /// </summary>
    public bool IsKeepAliveTimeout()
    {
      bool isTimeout = m_keepAliveTimeout.ToBool();
      if (isTimeout)
      {
        m_keepAliveTimeout.Restart();
      }
      return isTimeout;
    }

    public bool IsExpelling()
    {
      // The constructor sets UNDEF and only Expel changes it, so any other value means Expel
      // succeeded.
      bool ret = !(expelReason == LeaveGameReason.UNDEF);
      return ret;
    }

    /// <summary>
    /// Like Leave, but records the reason first so IsExpelling becomes true; leaveReason is set
    /// separately when OnLeftGame arrives.
    /// </summary>
    public void Expel(LeaveGameReason reason)
    {
      if (CompareExchange(State.LEAVING, State.JOINED) != State.JOINED) {
        Tracer.WriteWarn("State is not JOINED");
        Tracer.WriteInfo("themeName: " + GetRemoteName() + " state: " + m_state);
        return;
      }
      expelReason = reason;
      m_userClient.LeaveGame(this, UserDisconnectReason.USER_CALL_DISCONNECT);
      Tracer.WriteInfo("expelled by " + reason);
    }

    public void SetExceptionHandler(ExceptionHandler handler)
    {
      // Assignment replaces every handler already attached to the event rather than adding one.
      m_exceptionHandler = handler;
    }

    public event ExceptionHandler m_exceptionHandler;
  }
}
