using UnityEngine;

/// <summary>
/// One row of the local high score table; avatarIndex holds the samurai's avatarId.
/// </summary>
public class LeaderEntry {
	//basic data struct for each leaderentry
	public int score;
	public string playerName;
	public int avatarIndex;
}
