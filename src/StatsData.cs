/*
 * Holds a player's statistics as plain Int32 counters and lets two records be combined with +.
 */
using System;
using UnityEngine;

public class StatsData
{
	public Int32 Wins;
	public Int32 Kills;
	public Int32 BarrelsDetonated;
	public Int32 MinesDetonated;
	public Int32 CratesPickedUp;
	public Int32 CoinsCollected;
	public Int32 DiamondsCollected;
	public Int32 MVP;
	public Int32 Untouchable;
	public Int32 PerfectShifts;
	public Int32 AIMatchesPlayed;
	
	/// <summary>
	/// Builds a new record with each of the eleven fields summed and leaves both operands
	/// unchanged; for example, Wins 3 plus Wins 4 gives 7. A null operand throws
	/// NullReferenceException, and in an unchecked context sums past Int32.MaxValue wrap.
	/// </summary>
	public static StatsData operator +(StatsData leftSideData, StatsData rightSideData)
	{
		StatsData returnStatisticsData = new StatsData()
		{ 
			AIMatchesPlayed = leftSideData.AIMatchesPlayed + rightSideData.AIMatchesPlayed,
			BarrelsDetonated = leftSideData.BarrelsDetonated + rightSideData.BarrelsDetonated, 
			CoinsCollected = leftSideData.CoinsCollected + rightSideData.CoinsCollected, 
			CratesPickedUp = leftSideData.CratesPickedUp + rightSideData.CratesPickedUp, 
			DiamondsCollected = leftSideData.DiamondsCollected + rightSideData.DiamondsCollected,
			Kills = leftSideData.Kills + rightSideData.Kills,
			MinesDetonated = leftSideData.MinesDetonated + rightSideData.MinesDetonated,
			MVP = leftSideData.MVP + rightSideData.MVP,
			PerfectShifts = leftSideData.PerfectShifts + rightSideData.PerfectShifts,
			Untouchable = leftSideData.Untouchable + rightSideData.Untouchable,
			Wins = leftSideData.Wins + rightSideData.Wins				
		};
		return returnStatisticsData;
	}
}
