/*
 * Declares three enums (wait status, game state and inner game state), each closed by a MAX entry.
 */
using Bralefen;
using lannelio;

namespace VELLAVEL {
	public enum GameStateWaitStatus
	{
		GSWS_READY = 0 ,
		GSWS_WAIT ,
		GSWS_MAX
	}

	public enum GameState
	{
		GS_LOGIN = 0 ,
		GS_PARTY ,
		GS_PLAY ,
		GS_EXIT ,
		GS_MAX
	}

	public enum InnerGameState
	{
		IGS_LOCAL = 0,
		IGS_REMOTE ,
		IGS_SHUTDOWN ,
		IGS_MAX
	}
}
