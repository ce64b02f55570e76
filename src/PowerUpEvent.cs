//the event a power-up fires when it is hit
public enum PowerUpEvent {
	GlitterBomb,
	FrozenTime,
	DoublePoints
}
