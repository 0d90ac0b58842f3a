/*
 * Puts the player in group A or B once, stores the group in PlayerPrefs and reports it as an
 * analytics event on Awake. Later calls read the stored group back. DoPost is a coroutine that
 * gathers the device id, version, group, language code and play counters. It sends them in a form
 * post and waits until the request ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;

using System.Collections.Generic;
using System.Security.Cryptography;

using VelnoLia.TunnelRush;

public class ABManager : MonoBehaviour {

	private static ABManager instance;

	void Awake() {
		instance = this;

		bool A = IsAGroup();
		Analytics.CustomEvent(A ? "AGroup" : "BGroup");
	}
	
	public static bool IsAGroup () {
		// A random draw is made on every call, but it is used only when no group has been stored
		// yet.
		bool A = Random.value < 0.5f;
		// Once the key exists, the group never changes across launches, so IsAGroup and IsBGroup
		// always give opposite answers.
		if ( PlayerPrefs.HasKey("PlayType_00") ) {
			return PlayerPrefs.GetInt("PlayType_00") == 0;
		}
		else {
			PlayerPrefs.SetInt("PlayType_00", A ? 0 : 1);
			return A;
		}
	}
	
	public static bool IsBGroup () {
		return !IsAGroup();
	}
	
	public static void SendInfo () {
		instance.StartCoroutine(instance.DoPost());
	}
	
	private static string Language () {
		// Maps the device language to a short code; Unknown gives "un" and any language not listed
		// gives "--".
		switch ( Application.systemLanguage ) {
			case SystemLanguage.Afrikaans:
				return "af";
			case SystemLanguage.Arabic:
				return "ar";
			case SystemLanguage.Basque:
				return "ba";
			case SystemLanguage.Belarusian:
				return "be";
			case SystemLanguage.Bulgarian:
				return "bu";
			case SystemLanguage.Catalan:
				return "ca";
			case SystemLanguage.Chinese:
				return "zh";
			case SystemLanguage.ChineseSimplified:
				return "zh-si";
			case SystemLanguage.ChineseTraditional:
				return "zh-tr";
			case SystemLanguage.Czech:
				return "cz";
			case SystemLanguage.Danish:
				return "da";
			case SystemLanguage.Dutch:
				return "nl";
			case SystemLanguage.English:
				return "en";
			case SystemLanguage.Estonian:
				return "et";
			case SystemLanguage.Faroese:
				return "fa";
			case SystemLanguage.Finnish:
				return "fi";
			case SystemLanguage.French:
				return "fr";
			case SystemLanguage.German:
				return "de";
			case SystemLanguage.Greek:
				return "gr";
			case SystemLanguage.Hebrew:
				return "he";
			case SystemLanguage.Hungarian:
				return "hu";
			case SystemLanguage.Icelandic:
				return "ic";
			case SystemLanguage.Indonesian:
				return "in";
			case SystemLanguage.Italian:
				return "it";
			case SystemLanguage.Japanese:
				return "jp";
			case SystemLanguage.Korean:
				return "ko";
			case SystemLanguage.Latvian:
				return "la";
			case SystemLanguage.Lithuanian:
				return "li";
			case SystemLanguage.Norwegian:
				return "no";
			case SystemLanguage.Polish:
				return "pl";
			case SystemLanguage.Portuguese:
				return "pr";
			case SystemLanguage.Romanian:
				return "ro";
			case SystemLanguage.Russian:
				return "ru";
			case SystemLanguage.SerboCroatian:
				return "sc";
			case SystemLanguage.Slovak:
				return "sl";
			case SystemLanguage.Slovenian:
				return "sn";
			case SystemLanguage.Spanish:
				return "es";
			case SystemLanguage.Swedish:
				return "sw";
			case SystemLanguage.Thai:
				return "th";
			case SystemLanguage.Turkish:
				return "tr";
			case SystemLanguage.Ukrainian:
				return "uk";
			case SystemLanguage.Vietnamese:
				return "vt";
			case SystemLanguage.Unknown:
				return "un";				
			default:
				return "--";		
		}
	}

	IEnumerator DoPost () {
		string postURL = "http://www.tunnel-stats.example/tunnelrush.php";
		string id = SystemInfo.deviceUniqueIdentifier;
		
		//Shh...
		int gameVersion = 2 + GameManager.GameVersionCode;
		
		// The group is sent as 0 for A and 1 for B, the same encoding kept under PlayType_00.
		bool aGroup = ABManager.IsAGroup();
		string lang = ABManager.Language();
		
		// Each counter defaults to 0 when it has never been stored.
		int vidCount = PlayerPrefs.GetInt("Info.Count",0);
		int deaths = PlayerPrefs.GetInt("Info.Deaths",0);
		int runs = PlayerPrefs.GetInt("Info.Runs",0);
		int autoAds = PlayerPrefs.GetInt("Info.fCount",0);
		
		//WWW form data
		WWWForm data = new WWWForm();
		data.AddField("id",id);
		data.AddField("vers",gameVersion);
		data.AddField("lang",lang);
		data.AddField("type",aGroup?0:1);
		data.AddField("count",vidCount);
		data.AddField("dCount",deaths);
		data.AddField("rCount",runs);
		data.AddField("fCount",autoAds);
		
		WWW www = new WWW(postURL,data);

		// Yielding the WWW object suspends the coroutine until the post completes or fails.
		yield return www;
	}
}
