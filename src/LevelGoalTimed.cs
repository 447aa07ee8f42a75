using UnityEngine;

/// <summary>
/// Goal is to score points in a fixed time
/// </summary>
public class LevelGoalTimed : LevelGoal
{
	public override void Start ()
	{
		levelCounter = LevelCounter.Timer;
		base.Start ();
	}
	
	void Update ()
	{
		// timeOut latches true once and is never reset here.
		if (timeLeft <= 0 && !timeOut) {
			timeOut = true; 
		}
	}
	
	/// <summary>
	/// Return true if the player reached the goal
	/// </summary>
	public override bool IsWinner ()
	{
		return ScoreManager.Instance != null && ScoreManager.Instance.CurrentScore >= levelGoalValue;
	}
	
	/// <summary>
	/// Returns true if the goal is achieved or if it is impossible to reach the goal
	/// </summary>
	public override bool IsGameOver ()
	{
		if (board != null) {
			// Reaching the score early does not end the level; only an expired timer on a settled
			// board does.
			if (board.isFinished && board.m_playerInputEnabled) {
				return timeLeft <= 0;
			}
			
			return false;
		}
		
		return false;
	}
}
