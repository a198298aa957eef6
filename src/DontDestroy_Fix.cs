/*
 * Keeps the first copy of this object alive across scene loads; later copies reset the login stage
 * and destroy themselves.
 */
using UnityEngine;

public class DontDestroy_Fix : MonoBehaviour {

	/// <summary>
	/// Static, so all copies share one flag for the lifetime of the process.
	/// </summary>
	static bool isCreate = false;
	
	void Awake(){
		if(!isCreate){
			isCreate = true;
			GameObject.DontDestroyOnLoad(this.gameObject);
			if(GameEngine.Instance() != null) GameEngine.Instance().SetSoundListener(GetComponent<AudioListener>());
		}
		else {
			LoginStage.Reset();
			GameObject.Destroy(this.gameObject);
		}
	}
}
