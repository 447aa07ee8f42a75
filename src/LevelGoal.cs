using UnityEngine;
using System.Collections;

public enum LevelType
{
    TargetScore,
    RaceTime,
    BreakBarriers,
    CollectAccessories,
    MatchPieces,
    CristalSnow,
    BouleNeige
}

public enum LevelCounter
{
    Moves,
    Timer
}

/// <summary>
/// The goal of a level: LevelGoalScored counts moves, LevelGoalTimed counts seconds.
/// </summary>
public abstract class LevelGoal : MonoBehaviour
{
    public Board board;
    public LevelType levelType;
    public int levelGoalValue;
    public LevelCounter levelCounter = LevelCounter.Moves;
    public int movesLeft = 30;
    public int timeLeft = 60;
    public bool timeOut;

    // Les trois paliers d'étoiles du niveau
    public int[] scoreGoals = new int[3] { 1000, 2000, 3000 };
    public int scoreStars;

    public virtual void Start()
    {
        if (levelCounter == LevelCounter.Timer)
        {
            StartCoroutine(CountdownRoutine());
        }
    }

    /// <summary>
    /// A timed level's clock: one second less each second until the level is over.
    /// </summary>
    IEnumerator CountdownRoutine()
    {
        while (timeLeft > 0 && (GameManager.Instance == null || !GameManager.Instance.IsGameOver))
        {
            yield return new WaitForSeconds(1f);
            timeLeft--;
        }
    }

    /// <summary>
    /// How many of the three thresholds the score has reached.
    /// </summary>
    public void UpdateScoreStars(int score)
    {
        scoreStars = 0;
        foreach (int scoreGoal in scoreGoals)
        {
            if (score >= scoreGoal)
            {
                scoreStars++;
            }
        }
    }

    public abstract bool IsWinner();

    public abstract bool IsGameOver();
}
