using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

namespace MideLix.Shipyard.Security{
	
	[AddComponentMenu("WAG/Game Check")]
	/// <summary>
	/// Game Check Security, this class holds and checks information to perform a check on a version of a build and determine if it's allowed to playthrough.
	/// </summary>
	public class GameCheck : MonoBehaviour{
		/// <summary>
		/// Web directory to fetch a server version of Game Check Info from.
		/// </summary>
		[Tooltip("Web directory to fetch a server version of Game Check Info from.")]
		public string infoEndpoint;
		/// <summary>
		/// Local Game Check Information to compare to the retrieved online version of the info, returns the information that was retrieved
		/// </summary>
		public GameInfo gameCheckInfo;
		/// <summary>
		/// Null until a fetch parses. It is never cleared, so a later call whose fetch fails still
		/// sees the earlier result.
		/// </summary>
		private GameInfo retrievedInfo;

		[DllImport("__Internal")]
		private static extern bool CheckValidHostJavascript(string hostURL);
		[DllImport("__Internal")]
		private static extern string ReturnParentHost();
		/// <summary>
		/// Don't destroy on load, assures game check information is always there and nothing can release it from memory.
		/// </summary>
		private void Awake(){
			DontDestroyOnLoad(this.gameObject);
		}
		/// <summary>
		/// Kick off the IEnumerator that performs the information gathering and game check.
		/// </summary>
		public void PerformGameCheck(System.Action<CheckResult, bool> CallBack){
			// The check spans several frames, and CallBack is invoked once per call when the
			// result is known.
			StartCoroutine(IPerformGameCheck(CallBack));
		}
		/// <summary>
		/// Fetches information from the server. If retrieving information fails, fallback to RemoteSettings, if retrieving RemoteSettings fails, allow builds to pass.
		/// </summary>
		private IEnumerator IPerformGameCheck(System.Action<CheckResult, bool> CallBack){
			if(!string.IsNullOrEmpty(infoEndpoint)){
				UnityWebRequest webInfoRequest = UnityWebRequest.Get(infoEndpoint);
				// Waits for the request to finish, since the checks below need retrievedInfo
				// settled first.
				yield return webInfoRequest.SendWebRequest();
				try{
					// A failed parse leaves retrievedInfo as it was, and the checks below treat
					// null as no server info.
					retrievedInfo = JsonUtility.FromJson<GameInfo>(webInfoRequest.downloadHandler.text);
				}
				catch(System.Exception e){
					Debug.LogError(e);
					Debug.LogError("Unable to retrieve info file at " + infoEndpoint + "!");
				}
			}
			else{
				Debug.LogError("No server directory specified to fetch game info from!");
			}
			//Playtesting version check, checks if the server has the playtesting bool to true. If not found, don't allow the build and return playtesting error result.
			if(gameCheckInfo.isPlaytesting){
				// A playtest build needs server info that was fetched and has playtesting on.
				// Either failure stops the check before the version check.
				if(retrievedInfo == null){
					Debug.LogError("Build is marked as playtesting but no retrieved info found to check if playtesting is enabled.");
					CallBack.Invoke(CheckResult.PlaytestingNoEndpoint, gameCheckInfo.isPlaytesting);
					yield break;
				}

				if(!retrievedInfo.isPlaytesting){
					Debug.LogError("Build is marked as playtesting but playtesting isn't enabled on the server info!");
					CallBack.Invoke(CheckResult.PlaytestingDisabled, gameCheckInfo.isPlaytesting);
					yield break;
				}

				Debug.Log("Build is marked as playtesting, and all information was checked accordingly.");
			}


			//Version Checker
			if(!CheckVersions()){
				CallBack.Invoke(CheckResult.VersionMismatch, gameCheckInfo.isPlaytesting);
				yield break;
			}

			// The second argument is always the local isPlaytesting, whatever the result.
			CallBack.Invoke(CheckResult.OK, gameCheckInfo.isPlaytesting);
		}
		/// <summary>
		/// Checks the Server version of the game to local version. Return Version Mismatch bool if debug version is behind server version.
		/// </summary>
		private bool CheckVersions(){
			// A public build at gameVersion 1000 passes against server 1000 or 999 and fails
			// against 1001. Being ahead of the server also passes.
			int currentVersion = 0;
			int localVersion = 0;
			if(!gameCheckInfo.isPlaytesting){
				localVersion = gameCheckInfo.gameVersion;
				// Without server info, RemoteSettings is asked with the local version as its
				// default, so a missing key passes.
				currentVersion = (retrievedInfo != null)? retrievedInfo.gameVersion : RemoteSettings.GetInt("GameVersion",gameCheckInfo.gameVersion);
			}
			else{
				localVersion = gameCheckInfo.playtestingVersion; 
				currentVersion = (retrievedInfo != null)? retrievedInfo.playtestingVersion : -1;
			}

			if(localVersion >= currentVersion){
				Debug.Log("Version "+ localVersion + " matches or is greater than retrieved version " + currentVersion + ".");
				return true;
			}
			else{
				Debug.LogError("Version "+ localVersion + " is behind retrieved version " + currentVersion + "!");
				return false;
			}
		}
	}

	[System.Serializable]
	/// <summary>
	/// Game Information class that stores information about the client and the information fetched. 
	/// Contains development version with keys that hold state, major, minor and patch. 
	/// Contains bools that determine if the game is a playtesting version.
	/// Contains the list of site locks for web builds.
	/// </summary>
	public class GameInfo{
		[Header("Playtesting")]
		/// <summary>
		/// Is this build dedicated to playtesting or showcasing the game at an event? If it is, this tick will make it so this specific build canonly be played when this switch is turned on.
		/// </summary>
		[Tooltip("Is this build dedicated to playtesting or showcasing the game at an event? If it is, this tick will make it so this specific build canonly be played when this switch is turned on.")]
		public bool isPlaytesting;

		//Public Versions
		/// <summary>
		/// Desktop version of the game, defined by State, Major, Minor, Patch
		/// </summary>
		[Header("Public Versions")]
		[Tooltip("Desktop version of the game, defined by State, Major, Minor, Patch.")]
		public int gameVersion = 1000;

		/// <summary>
		/// Web version of the game, containing an additional key for re-deploys.
		/// </summary>
		[Tooltip("Web version of the game, containing an additional key for re-deploys.")]
		public int webVersion = 10000;


		/// <summary>
		/// Version of playtesting. Should be changed everytime there's a new playtesting version of the game.
		/// </summary>
		[Tooltip("Version of playtesting. Should be changed everytime there's a new playtesting version of the game.")]
		public int playtestingVersion = 10000;

		/// <summary>
		/// List of site locks. Each website define has it's own list of hosts to compare against.
		/// </summary>
		[Header("Site Locks")]
		[Tooltip("List of site locks. Each website define has it's own list of hosts to compare against.")]
		public List<GameCheckSitelock> siteLocks;
	}

	/// <summary>
	/// Sitelock class that checks to see if the current host that the player is playing the game from is on the list of available hosts.
	/// </summary>
	[System.Serializable]
	public class GameCheckSitelock{
		/// <summary>
		/// Define key of the website to check against. Define keys are added to each build through Shipyard.
		/// </summary>
		[Tooltip("Define key of the website to check against. Define keys are added to each build through Shipyard.")]
		public string defineKey;
		/// <summary>
		/// Hosts allowed for this version of the game.
		/// </summary>
		[Tooltip("Hosts allowed for this version of the game.")]
		public List<string> allowedHosts;
	}
}
