/*
 * Gathers runtime helpers. RamInfo reads Android's /proc/meminfo into static totals, which
 * SystemMemoryInfo refreshes once a second on Android and draws, with an FPS figure, when its
 * on-screen Info button is toggled. MemoryMgr unloads unused assets and forces a garbage
 * collection on its first fixed step and again when destroyed. iG_AfterCall is a lazily created
 * singleton that runs callbacks after a delay through coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using System;
using UnityEngine;
using lannelio;


// Android System Memory Info
public class RamInfo {
	public static  readonly string dataPath = "/proc/meminfo";
	public static string all = "";
	public static int memtotal = 0;
	public static int active = 0;
	
	public static string[] GetMemInfoArray () {
		return File.ReadAllLines( dataPath );
	}
	
	/// <summary>
	/// Rebuilds all from scratch and updates memtotal and active from lines whose first word,
	/// lowercased, is "memtotal:" or "active:". The return value is always -1.
	/// </summary>
	public static int Update() {
		all = "";
		foreach ( string line in GetMemInfoArray() ) {
			string element = line.Split(' ')[0].ToLower();
			
			if (element == "memtotal:") {
				memtotal = GetNumber( line );
			}
			else if (element == "active:") {
				active = GetNumber( line );
			}
			
			all += line + "\n";
		}
		
		return -1;
	}
	
	/// <summary>
	/// Takes the first run of digits in the line, so "MemTotal:  3882312 kB" gives 3882312.
	/// </summary>
	public static int GetNumber( string data) {
		return int.Parse( new Regex(@"\d+").Match( data ).Value );
	}
}

public class SystemMemoryInfo : MonoBehaviour {
	
	bool isOn = false;
	public int a, b;
	
	string IsMemoryViewopen = string.Empty;
	bool LoadXml = true;

	bool Buttton_open = false;

	/// <summary>
	/// c and d size the Info button, and space0 is the vertical gap in the overlay.
	/// </summary>
	public int c = 165, d = 120, space0 = 22;

	// fps
	private float m_UpdateShowDeltaTime = 0.1f;
	private float m_LastUpdateShowTime = 0f;
	private int m_FrameUpdate = 0;
	private float m_FPS = 0;

	void Start () {
		
		//MUST: 啟動檢查 RAM 的 thread
		if( Application.platform == RuntimePlatform.Android ){
			this.InvokeRepeating( "Refresh", 0, 1.0f );
		}
		
		m_LastUpdateShowTime = Time.realtimeSinceStartup;
	}
	
	void Refresh () {
		RamInfo.Update();

		
	}

	void OnGUI()
	{
		if (isOn) {
			GUILayout.Space(space0);

			//以下為 Android meminfo
			GUILayout.Label ("全部記憶體：" + (RamInfo.memtotal / 1000) + " MB");
			GUILayout.Label ("已用記憶體：" + (RamInfo.active / 1000) + " MB" );
			GUILayout.Label ("可用記憶體：" + ( (RamInfo.memtotal - RamInfo.active ) / 1000 ) + " MB" );
			GUILayout.Space(space0);
			GUILayout.Label ("記憶體使用率：" + ((float)RamInfo.active  /  (float)RamInfo.memtotal * 100.0f).ToString("0.0") + " %" );
			
			//fps
			GUI.Label( new Rect(UnityEngine.Screen.width / 2, 0, 100, 100), "FPS: " + m_FPS );
		}
		
		if( Application.platform == RuntimePlatform.Android ) 
		{
			if (Buttton_open){
				if ( GUI.Button(new Rect(0, 0, c, d), "Info") )
					isOn = !isOn;
			}
		}
	}

	void Update(){

		if (LoadXml){	
			// Polled every frame until CheckVersion supplies a non-empty value, after which the
			// check stops. Only "1" shows the Info button.
			IsMemoryViewopen = CheckVersion.MemoryViewOpen;
			
			if (IsMemoryViewopen != string.Empty){
				LoadXml = false;
				if (IsMemoryViewopen == "1")
					Buttton_open = true;	
			}
		}

		// fps
		m_FrameUpdate++;
		
		// Frames are counted over the elapsed window, so 6 frames in 0.1 s gives 60.
		if( Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime )
		{
			m_FPS = (float)m_FrameUpdate / ( Time.realtimeSinceStartup - m_LastUpdateShowTime );
			m_FrameUpdate = 0;
			m_LastUpdateShowTime = Time.realtimeSinceStartup;
		}
	}
}

/*
把記憶體回收的方式包成 Class
*/
public class MemoryMgr: MonoBehaviour
{
	
	bool cleanOnceWhenReady = false;
	/// <summary>
	/// The flag limits the unload and collection to the first fixed step.
	/// </summary>
	void FixedUpdate()
	{
		if(!cleanOnceWhenReady)
		{
			//把引擎内没有引用的资源释放掉
			Resources.UnloadUnusedAssets();
			//垃圾回收机制： C#的垃圾回收机制是全自动化的。
			//为了避免内存的不足，会使用资源回收器 （garbage collector）会把那些没有用的物件释放掉。
			//垃圾回收的时机是不一定的，视资源占用量与内存大小而定。
			System.GC.Collect();
			cleanOnceWhenReady = true;
		}
	}
	
	void OnDestroy(){
		//把引擎内没有引用的资源释放掉
		Resources.UnloadUnusedAssets();
		//垃圾回收机制： C#的垃圾回收机制是全自動化的。
		//為了避免内存的不足，目动使用资源回收器 （garbage collector）來管理那些沒回使用的记忆体
		//垃圾回收機制的script會去看那些記憶體的内容物己經不再使用了，就可以回以將這個物件所佔的記憶體釋放掉
		System.GC.Collect();
	}
}


public class iG_AfterCall : MonoBehaviour {
	
	private static iG_AfterCall m_Instance = null;
	/// <summary>
	/// Returns an instance already in the scene, or creates a host GameObject with one. OnDestroy
	/// clears the field, so the next access finds or builds a new one.
	/// </summary>
	public static iG_AfterCall Instance {
		
		get {
			if (m_Instance == null){
				m_Instance = FindObjectOfType(typeof(iG_AfterCall)) as iG_AfterCall;
				if (m_Instance) return m_Instance;
				
				GameObject callObject = new GameObject("__After Call__");
				m_Instance = callObject.AddComponent<iG_AfterCall>() as iG_AfterCall;
			}
			return m_Instance;
		}
	}

	public delegate void cbFunc(object data);
	private System.Collections.Generic.List<cbFunc> m_vecCallback;
	private System.Collections.Generic.List<object> m_vecArgs;
	
	void Awake(){ 
		m_Instance = this;
		m_vecCallback = new System.Collections.Generic.List<cbFunc>();
		m_vecArgs = new System.Collections.Generic.List<object>();
	}
	
	void Start(){
		// Disabling the component stops only its per-frame callbacks. Coroutines it started keep
		// running, so delayed calls still fire.
		this.enabled = false;
	}

	/// <summary>
	/// Stops all pending delays and destroys the host object, which triggers OnDestroy.
	/// </summary>
	public void clear()
	{
		this.StopAllCoroutines();

		GameObject.Destroy(this.gameObject);
	}

	public void OnDestroy(){
		m_vecCallback = null;
		m_vecArgs = null;
		m_delay = null;
		m_Instance = null;
	}
	

	// Action（Delegate)
	public Coroutine callEx(float waitTime, Action callback)
	{
		// The returned Coroutine lets a caller cancel the delay with StopCoroutine.
		return this.StartCoroutine(_after(waitTime, callback));
	}
	
	private IEnumerator _after(float waitTime, Action callback)
	{
		yield return new WaitForSeconds(waitTime);
		if (callback != null)
		{
			callback();
		}
	}
	
	// Action<T>（Delegate)
	public Coroutine callEx<T>(float waitTime, Action<T> callback, T data)
	{
		return this.StartCoroutine(_after<T>(waitTime, callback, data));
	}
	
	private IEnumerator _after<T>(float waitTime, Action<T> callback, T data)
	{
		yield return new WaitForSeconds(waitTime);
		if (callback != null)
		{
			callback(data);
		}
	}
	
	// Action<T1,T2>（Delegate)
	public Coroutine callEx<T1, T2>(float waitTime, Action<T1, T2> callback, T1 data1, T2 data2)
	{
		return this.StartCoroutine(_after<T1, T2>(waitTime, callback, data1, data2));
	}
	
	private IEnumerator _after<T1, T2>(float waitTime, Action<T1, T2> callback, T1 data1, T2 data2)
	{
		yield return new WaitForSeconds(waitTime);
		if (callback != null)
		{
			callback(data1, data2);
		}
	}

	private IEnumerator m_delay=null;
	/// <summary>
	/// Records the callback and its data in parallel lists before starting the wait. With no data,
	/// the callback itself becomes the token, and _afterCall turns it back into null before
	/// calling. m_delay keeps only the latest coroutine.
	/// </summary>
	public IEnumerator call(float waitTime, cbFunc callback, object data=null){
		m_vecCallback.Add(callback);
		if (data == null)
			data = callback;
		m_vecArgs.Add(data);
		m_delay = _afterCall(waitTime, callback, data);
		StartCoroutine(m_delay);
		return m_delay;
	}
	
	// Entries are matched by both callback and token, so each pending call fires its own entry.
	private IEnumerator _afterCall(float waitTime, cbFunc callback, object data){
		yield return new WaitForSeconds(waitTime);
		
		for(int index = 0; index < m_vecArgs.Count; index++){
			if(m_vecCallback[index] == callback && object.Equals(m_vecArgs[index], data)){
				if((object)callback == data)
					data = null;
				
				callback(data);
				// The entry is removed after the callback returns, and the coroutine ends at the
				// first match, so one call fires one callback.
				m_vecCallback.RemoveAt(index);
				m_vecArgs.RemoveAt(index);
				yield break;
			}
		}
	}
	
}
