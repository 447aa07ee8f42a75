using UnityEngine;

/// <summary>
/// The goal of the game is to reach a specific score with a maximum of moves, timer infinite
/// </summary>
public class LevelGoalScored : LevelGoal
{
	public override void Start ()
	{
		// Assigned before base.Start () runs.
		levelCounter = LevelCounter.Moves;
		base.Start ();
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
		// Judged only once the board has settled and accepts input. The score is checked first, so
		// reaching the goal on the last move counts.
		if (board.isFinished && board.m_playerInputEnabled) {
			//Return true if the goal is reached
			if (ScoreManager.Instance.CurrentScore >= levelGoalValue) {
				return true;
			}
			
			//Return true if there are no more moves
			return movesLeft == 0;
		}
		
		return false;
	}
}
