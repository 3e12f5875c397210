using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LeaderBoards : MonoBehaviour {

	public const string LEADERBOARDID = "YOUR_LEADERBOARD_ID";
	public const string LEADERBOARDIDIOS = "YOUR_IOS_LEADERBOARD_ID";

	private bool canRetrigger = true;

	/// <summary>
	/// Opens the leader board.
	/// </summary>
	public void openLeaderBoard(){
		if( GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED && GooglePlayConnection.state != GPConnectionState.STATE_CONNECTING && canRetrigger) {
			connect();
		} else if( GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ) {
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(LEADERBOARDID);
		}
	}

	// connect to google play
	public void connect(){ 
		if ( GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED && GooglePlayConnection.state != GPConnectionState.STATE_CONNECTING ) { 
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			canRetrigger = false;
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}

	/// <summary>
	/// Submits the score.
	/// </summary>
	public void submitScore(){
		if( GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ){
			SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(LEADERBOARDID, ObscuredPrefs.GetInt("Best"));
		}	
	}

	private void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		// remove delegate we don't want to listen to this event twice, for other connection results
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

		// check if the result is success
		if(result.IsSuccess) {
			canRetrigger = true;
			PlayerPrefs.SetInt("Connected", 1);
			submitScore();
		} else {
			Debug.Log("Connection failed with code: " + result.code.ToString());
			
			canRetrigger = true;
		}
	}
}
