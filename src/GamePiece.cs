using UnityEngine;
using System.Collections;

public enum MatchValue
{
    None,
    Blue,
    Green,
    Yellow,
    Orange,
    Purple,
    Red
}

/// <summary>
/// One piece of the board, in the cell xIndex, yIndex.
/// </summary>
public class GamePiece : MonoBehaviour
{
    public int xIndex;
    public int yIndex;
    public MatchValue matchValue;
    public int scoreValue = 20;

    public void SetCoord(int x, int y)
    {
        xIndex = x;
        yIndex = y;
    }

    /// <summary>
    /// Goes to the cell over the time, then takes its indices.
    /// </summary>
    public void Move(int destX, int destY, float timeToMove)
    {
        StartCoroutine(MoveRoutine(destX, destY, timeToMove));
    }

    IEnumerator MoveRoutine(int destX, int destY, float timeToMove)
    {
        Vector3 startPosition = transform.position;
        Vector3 destination = new Vector3(destX, destY, 0);
        float elapsedTime = 0f;

        while (elapsedTime < timeToMove)
        {
            transform.position = startPosition + (destination - startPosition) * (elapsedTime / timeToMove);
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        transform.position = destination;
        SetCoord(destX, destY);
    }
}
