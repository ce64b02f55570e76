using UnityEngine;

public class GameSession {
	//the samurai this player plays with
	public Samurai samurai;
}
