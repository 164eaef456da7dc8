/*
 * Keeps the first Environment as a singleton and caches its Board; later instances log an error
 * and leave Instance unchanged.
 */
using UnityEngine;

public class Environment : MonoBehaviour 
{
	public static Environment Instance;

    public Board board;

	void Awake()
	{
		if (Instance != null)
		{
			Debug.LogError("Environment singleton already initialized.");
            return;
		}

		Instance = this;

        board = GetComponent<Board>();
	}
}
