using UnityEngine;

public class Samurai {
	//chosen avatar and current score of a player
	public int avatarId;
	public int score;
}
