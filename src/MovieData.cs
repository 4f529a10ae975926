/*
 * Holds a movie count and time in one shared static instance.
 */
using UnityEngine;



public class MovieData {
	public int movieCnt;
	public float movieTime;

    public static readonly MovieData Instance = new MovieData();
}
