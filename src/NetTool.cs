using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class NetTool {
	public static string IP = string.Empty;
	public static string Address = string.Empty;

	public static string striphtml(string strhtml) {

		string stroutput = strhtml;
		Regex regex = new Regex(@"<[^>]+>|</[^>]+>");
		// Tags are removed first. Then any remaining tag patterns and the listed entities, matched
		// ignoring case, become single spaces.
		stroutput = regex.Replace(stroutput, string.Empty);
		stroutput = System.Text.RegularExpressions.Regex.Replace(stroutput, "<[^>]+>|&nbsp;|&amp;|&shy;|&#160;|&#173;|&bull;|&lt;|&gt;", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		return stroutput;
	}
	public static IEnumerator GetIP() {

		string sp0 = "您的IP是：";
		Debug.Log(sp0);
		string sp1 = "来自：";
		Debug.Log(sp1);

		string address = "http://1111.ip138.com/ic.asp";
		using WWW www = new WWW(address);
		float starttime = Time.time;
		while(!www.isDone) {   
			float curtime = Time.time;
			float dt = curtime-starttime;
			// Gives up once ten seconds have passed since the request began, checked once per
			// frame.
			if(dt>10) {
				IP = "timeout";
				Address = string.Empty;

				yield break; 
			}
			yield return 0; 
		} 
		if(string.IsNullOrEmpty(www.error)==false) {
			IP = "www.error";
			Address = string.Empty;

			yield break; 
		}

		byte[] bb = www.bytes;

		string ll = "[";
		string rr = "]";
		string cont = string.Empty;
		cont = www.text;
		if(string.IsNullOrEmpty(cont)==false) {
			string[] ccs = cont.Split(new char[]{'\n'});
			for(int i=0;i<ccs.Length;i++) {
				string t0 = ccs[i];
				t0.Trim();
				ccs[i] = t0.Trim();
				if(ccs[i].Contains(ll)==true&&ccs[i].Contains(rr)==true) {
					Debug.Log("found!!!");
					// Splitting "a [b] c" on the brackets gives {"a ", "b", " c"}, so tt[1] is the
					// text inside the first bracket pair.
					string[] tt= ccs[i].Split(new string[]{ll,rr},System.StringSplitOptions.None);
					for(int j=0;j<tt.Length;j++) {
						string t1 = tt[j].Trim();
						tt[j] = t1;
					}
					IP =  tt[1];
					yield break;
				}
			}
		}
		IP = "no.result";
		Address = string.Empty;
	}
}
