// Stand-in for the webview plug-in's device view (Kogarasi.WebView, whose contract IWebView is
// src/Kogarasi/WebView/IWebView.cs, compiled here): a webview is a device, so this one logs what it would do.
using UnityEngine;

namespace Kogarasi.WebView
{
	public class DeviceWebView : IWebView
	{
		public void Init(string name) { Debug.Log("[WebView] init " + name); }
		public void Term() { Debug.Log("[WebView] closed"); }
		public void SetMargins(int left, int top, int right, int bottom) { Debug.Log("[WebView] margins " + left + " " + top + " " + right + " " + bottom); }
		public void SetVisibility(bool state) { Debug.Log("[WebView] " + (state ? "shown" : "hidden")); }
		public void LoadURL(string url) { Debug.Log("[WebView] open " + url); }
		public void EvaluateJS(string js) { Debug.Log("[WebView] script " + js); }
		public void SetBackgroundColor(string color) { Debug.Log("[WebView] background " + color); }
	}
}
