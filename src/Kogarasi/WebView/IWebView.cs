/*
 * Contract for a named web view that is sized by margins, shown, loaded, scripted and torn down.
 */
namespace Kogarasi.WebView
{
	public interface IWebView
	{
		void Init(string name);
		void Term();
		void SetMargins(int left, int top, int right, int bottom);
		void SetVisibility(bool state);
		void LoadURL(string url);
		void EvaluateJS(string js);
		void SetBackgroundColor(string color);
	}
}
