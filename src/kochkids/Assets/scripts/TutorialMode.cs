/*
 * A game mode whose constructor stores it as the static instance that Get returns.
 */
using UnityEngine;

public class TutorialMode : GameMode
{
	private static TutorialMode instance;

	public int diedSoldiersCount;

	public TutorialMode()
	{
		instance = this;
	}

	public static TutorialMode Get
	{
		get
		{
			return instance;
		}
	}
}
