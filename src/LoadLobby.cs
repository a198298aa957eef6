using UnityEngine;
using lannelio;

/// <summary>
/// Loading scene that sends the client to the lobby scene.
/// </summary>
public class LoadLobby : MonoBehaviour
{
	static AssetBundle m_bundle = null;

	// Use this for initialization
	void Start()
	{
		// Cleared before switching scenes, so the lobby starts with GameApp.m_bInGame false.
		GameApp.m_bInGame = false;

		Application.LoadLevel("Lobby");
	}
	
	// Update is called once per frame
	void Update()
	{

	}



	void FixedUpdate()
	{

	}
}
