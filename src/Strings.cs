/*
 * Holds the fixed texts shown for a win, a loss, the start and a timeout.
 */
using System;

public static class Strings 
{
	public static String playerLose = "YOU LOSE";
	public static String playerWin = "YOU WIN";
	public static String go = "GO";
	public static String timeIsOut = "TIME IS OUT";
}
