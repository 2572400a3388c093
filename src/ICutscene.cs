/*
 * Defines what a cutscene must offer: its length, play and stop; the enum names two shots.
 */
using UnityEngine;

public interface ICutscene 
{
	float GetLength();
	void Play();
	void Stop();
}

public enum Cutscene
{
	FrontWideShotMoveOut,
	TopDownSlowFoward
}
