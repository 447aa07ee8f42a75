/*
 * Holds the level's running score, changed only through AddScore, which Board calls per cleared
 * piece.
 */
using UnityEngine;

/// <summary>
/// The level's score.
/// </summary>
public class ScoreManager : Singleton<ScoreManager>
{
    int m_currentScore;

    public int CurrentScore
    {
        get { return m_currentScore; }
    }

    public void AddScore(int value)
    {
        m_currentScore += value;
    }
}
