using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the ordinary pieces of a board into a random new arrangement. Bombs and collectibles keep
/// their cells.
/// </summary>
public class BoardShuffler : MonoBehaviour
{
    // Takes in our 2d array of all our game peices, and takes out the normal ones
    // We avoid bombs and collectible items
    public List<GamePiece> RemoveNormalPieces(GamePiece[,] allPieces)
    {
        List<GamePiece> normalList = new List<GamePiece>();
        int width = allPieces.GetLength(0);
        int height = allPieces.GetLength(1);

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (allPieces[i,j] != null)
                {
                    Bomb bomb = allPieces[i, j].GetComponent<Bomb>();
                    Collectible collectible = allPieces[i, j].GetComponent<Collectible>();
                    if (bomb == null && collectible == null)
                    {
                        normalList.Add(allPieces[i, j]);
                        // The cell is emptied so that the returned list is the only holder of this
                        // piece. Only bombs and collectibles stay in the array.
                        allPieces[i, j] = null;
                    }
                }
            }
        }

        return normalList;
    }

    // Create our shuffling algorithim
    // Takes a list of GamePeices and shuffles it by reorganizing the  indices
    public void ShuffleList(List<GamePiece> piecesToShuffle)
    {
        int maxCount = piecesToShuffle.Count;
        // Stops one short of Count because the last slot can only swap with itself. An empty or
        // one-piece list is left unchanged.
        for (int i = 0; i < maxCount-1; i++)
        {
            // This picks an index between i and the last piece
            int random = Random.Range(i, maxCount);
            if (random == i)
            {
                continue;
            }
            GamePiece temp = piecesToShuffle[random];
            piecesToShuffle[random] = piecesToShuffle[i];
            piecesToShuffle[i] = temp;
        }

    }

    public void MovePieces(GamePiece[,] allPieces, float swapTime = 0.5f)
    {
        int width = allPieces.GetLength(0);
        int height = allPieces.GetLength(1);
        for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (allPieces[i, j] != null)
                    {
                    // Each piece is told to move to the cell that now holds it in the array.
                    allPieces[i, j].Move(i, j, swapTime);
                   
                    }
                }
            }
    }
}
