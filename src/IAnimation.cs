/*
 * Contract for animations that are played, stopped and reset by an integer type.
 */
using UnityEngine;

public interface IAnimation
{
	int AnimCount{get;}
	void Play(int type);
	void Stop(int type);
	void Reset();
}
