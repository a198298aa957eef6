/*
 * Parses a flat JSON-like text by hand into parallel key and raw-value lists, then answers lookups
 * by key. The constructor drops everything outside the outermost braces and hands the inside to
 * split, which records each quoted key and the text after its colon. GetValue returns that raw
 * text. Given a 1-based index instead, it strips the value's square brackets and uses splitArray
 * to pull out the nth brace-delimited object.
 */
using UnityEngine;
using System.Collections.Generic;

public class JsonAnalysis : MonoBehaviour
{

	//=========================Json大意=================================
	//要拿到的東西必須放在左右兩個[]兩種東西必須分清楚
	//第一種是物件就是[ "XX":"AAA" ]。拿到的東西是AAA如果抓不到則回傳null。
	//第二種是陣列[ "XX":[{}] ]，如果直接帶入key則只會回傳[{}]出去，所以自己要寫出
	//第其幾個數字。陣列的長度也是從1開始。
	//===============================================

	string originString=string.Empty;
	string newString=string.Empty;

	List<string> keyList=new List<string>();
	List<string> valueList=new List<string>(); 


	/// <summary>
	/// Expects at least one '{' and a later '}'; split sees only the substring between them.
	/// </summary>
	public JsonAnalysis(string _originString){
		originString = _originString;

		string strippedString=string.Empty;
		//去掉json字串跟]
		int startPos = originString.IndexOf("{");
		int endPos = originString.LastIndexOf("}");
		strippedString = originString.Substring(startPos + 1, endPos - startPos - 1);
		char[] Data=strippedString.ToCharArray();
	
		split(Data); 
	}
	//列出全部的資料 
	public void showAll(){
		for(int i=0; i<keyList.Count; i++){
			Debug.Log("key : "+keyList[i]);
			Debug.Log("value : "+valueList[i]);
		}
	}
	/// <summary>
	/// 這是抓json中陣列的東西Json中[]則為陣列 {}為物件
	/// </summary>
	/// <returns>抓取位置中value的字串.</returns>
	/// <param name="data">陣列東西. </param>
	/// <param name="num">抓取陣列的位置，陣列第一個位置則從1開始. </param>
	string splitArray(char[] data, int num){
		// num is 1-based, and values past the last object give "not find".
		int arrayNum=num-1;
		int size=data.Length;
		int count=0;
		int lastLocal=0;
		List<string> getArrayValue=new List<string>();
		for(int z=0; z<size; z++){
			// Each '{' at depth zero starts an object, and depth counting finds its matching '}'
			// so nested objects stay inside it. For example, {"x":1},{"y":{"z":2}} yields two
			// entries, and num 2 returns {"y":{"z":2}}.
			if(data[z]=='{'){

				int firstLocal=z;
				count++;
				string e = string.Empty; 
				for(int i=(firstLocal+1); i<data.Length; i++){
					if(data[i]=='{'){
						count++;
					}
					else if(data[i]=='}'){
						count--;
					}
					if(count==0){
						lastLocal=i+1;
						break;
					}
				}
				for(int i=firstLocal; i<lastLocal; i++){
					e+=data[i];
				}
				// Resumes after the object, so braces inside it aren't scanned again.
				z=lastLocal;
				getArrayValue.Add(e);
			}	
		}
		if(arrayNum>=getArrayValue.Count) 
			return "not find"; 
		return getArrayValue[arrayNum];
	}
	/// <summary>
	/// Spits the data.
	/// </summary>
	/// <param name="data">array 陣列格式的json檔.</param>
	void split(char[] data){
		int size=data.Length;
		int count=0;
		string firstString=string.Empty;
		string lastString=string.Empty;

		int k=0;

		for(int i=0; i<size; i++){
			// A quote starts a key that runs to the next quote, or to the end of the text if there
			// is none.
			if(data[i]=='"'){ //將key先存起來

				int first=i+1;
				int last = 0;
				for(int u=first; u<size; u++){
					if(data[u]=='"'){
						last=u;
						break;
					}
				}	
				if(last==0){
					last=size;
				}
				for(int u=first; u<last; u++){
					firstString+=data[u];
				}
				i=last;
				keyList.Add(firstString);

			}
			else if(data[i]==':'){  //將value存起來
				// Value text starts right after the colon and is kept raw, quotes and spaces
				// included. It ends after the matching ']' or '}' when it opens a list or object,
				// and otherwise at the next ',' or '}' outside quotes. In "a":"x,y","b":1, for
				// example, the first value is "x,y" with its quotes.
				int first=i+1;
				int last = 0;

				for(int a=first; a<size;a++){
					if(data[a]=='['){
						int firstLocal=a;
						count++;
						for(int j=(firstLocal+1); j<size; j++){
							if(data[j]=='['){
								count++;
							}
							else if(data[j]==']'){
								count--;
							}
							if(count==0){
								last=j+1;
								break;
							}
						}
						break;
					}
					else if(data[a]=='{'){
						int firstLocal=a;
						count++;
						for(int j=(firstLocal+1); j<size; j++){
							if(data[j]=='{'){
								count++;
							}
							else if(data[j]=='}'){
								count--;
							}
							if(count==0){
								last=j+1;
								break;
							}
						}
						break;
					}
					else if(data[a]=='"'){
						int close=a+1;
						while(close<size&&data[close]!='"'){
							close++;
						}
						a=close;
					}
					else if(data[a]==','||data[a]=='}'){
						last=a;
						break;
					}

				}//end of for
				if(last==0){
					last=data.Length;
				}
				for(int u=first; u<last; u++){
					lastString+=data[u];
				}
				// Continues from the value's end, so keys nested inside an object or array value
				// aren't collected.
				i=last;
				valueList.Add(lastString);   
			}
			firstString=string.Empty;
			lastString=string.Empty;
			k++;
		}
	}

	//取出
	/// <summary>
	/// 輸入key會回傳value的值
	/// </summary>
	/// <returns>value</returns>
	/// <param name="_key">key的值</param>
	/// <param name="arrayNum">要抓取陣列的位置，陣列第一個位置則從1開始.</param>
	public string GetValue(string _key, int arrayNum=0){
		// If a key repeats, the first match wins; "not find" is returned when none matches.
		for(int i=0; i<keyList.Count; i++){
			if(keyList[i]==_key){
				if(arrayNum!=0){
					// Only a value whose first character is '[' counts as an array, so a value
					// with a space after the colon takes the other branch.
					if(valueList[i].IndexOf('[')==0){
						//去掉json字串跟]
						int endPos = valueList[i].LastIndexOf(']');
						string strippedString = valueList[i].Substring(1, endPos-1);
						char[] Data=strippedString.ToCharArray();
						return splitArray(Data,arrayNum);
					}
					else
						return "this value dont have array";
				}
				else
					return valueList[i];
			}
		}
		return "not find"; 
	}
	public string showText(){
		return newString;
	}

}
public struct JsonPair
{
	public string key;
	public string value;

	public JsonPair(string _key,string _value)
	{
		key = _key;
		value = _value;
	}
	public void setValue()
	{

	}
}
