/*
 * Keeps a width by height grid of GamePiece, indexed [x, y], and fills every empty cell with a
 * random prefab at Start and again after each clearing. The bonus methods pick normal pieces
 * (those with neither a Bomb nor a Collectible component) and clear them through a coroutine. That
 * coroutine adds score and the Stats_Cacas count, waits fillDelay, then refills the board. Other
 * bonuses swap a normal piece for a bomb, add moves or seconds to the LevelGoal, or shuffle the
 * normal pieces through BoardShuffler. isFinished is false while a clearing or shuffle runs, and
 * true again once it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The grid of pieces, filled at the start and after every clearing with random pieces, and the
/// bonuses that the characters give.
/// </summary>
public class Board : MonoBehaviour
{
    public int width = 7;
    public int height = 9;

    public GameObject[] gamePiecePrefabs;
    public GameObject colorBombPrefab;
    public GameObject rowBombPrefab;
    public GameObject columnBombPrefab;
    public GameObject starBombPrefab;

    public float swapTime = 0.5f;
    public float fillDelay = 0.25f;

    public bool m_playerInputEnabled;
    public bool isFinished;

    GamePiece[,] m_allGamePieces;
    BoardShuffler m_boardShuffler;

    void Start()
    {
        m_allGamePieces = new GamePiece[width, height];
        m_boardShuffler = GetComponent<BoardShuffler>();
        FillBoard();
    }

    void FillBoard()
    {
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Only null cells get a piece, so pieces left after a clearing stay where they
                // are; nothing falls into the gaps.
                if (m_allGamePieces[i, j] == null)
                {
                    // The int overload of Random.Range excludes its maximum, so any index from 0
                    // to Length - 1 can be drawn.
                    GameObject randomPiece = Instantiate(gamePiecePrefabs[Random.Range(0, gamePiecePrefabs.Length)]);
                    PlaceGamePiece(randomPiece.GetComponent<GamePiece>(), i, j);
                }
            }
        }
        isFinished = true;
    }

    void PlaceGamePiece(GamePiece gamePiece, int x, int y)
    {
        gamePiece.transform.position = new Vector3(x, y, 0);
        gamePiece.SetCoord(x, y);
        m_allGamePieces[x, y] = gamePiece;
    }

    // Les pièces normales : ni bombe, ni objet à collecter
    List<GamePiece> FindNormalPieces(MatchValue matchValue = MatchValue.None)
    {
        List<GamePiece> pieces = new List<GamePiece>();
        foreach (GamePiece piece in m_allGamePieces)
        {
            if (piece != null && piece.GetComponent<Bomb>() == null && piece.GetComponent<Collectible>() == null)
            {
                if (matchValue == MatchValue.None || piece.matchValue == matchValue)
                {
                    pieces.Add(piece);
                }
            }
        }
        return pieces;
    }

    /// <summary>
    /// Removes random entries from the caller's list itself until count remain; a shorter list
    /// comes back whole, so 3 blue pieces with count 5 are all cleared.
    /// </summary>
    List<GamePiece> PickRandom(List<GamePiece> pieces, int count)
    {
        while (pieces.Count > count)
        {
            pieces.RemoveAt(Random.Range(0, pieces.Count));
        }
        return pieces;
    }

    /// <summary>
    /// Each cleared piece adds its points, then the empty cells are filled again.
    /// </summary>
    void ClearAndRefill(List<GamePiece> pieces)
    {
        StartCoroutine(ClearAndRefillRoutine(pieces));
    }

    IEnumerator ClearAndRefillRoutine(List<GamePiece> pieces)
    {
        isFinished = false;
        PlayerPrefs.SetInt("Stats_Cacas", PlayerPrefs.GetInt("Stats_Cacas") + pieces.Count);
        foreach (GamePiece piece in pieces)
        {
            if (ScoreManager.Instance != null)
            {
                ScoreManager.Instance.AddScore(piece.scoreValue);
            }
            // The cell is emptied here, before Destroy takes effect, so the later FillBoard sees
            // it as null.
            m_allGamePieces[piece.xIndex, piece.yIndex] = null;
            Destroy(piece.gameObject);
        }

        yield return new WaitForSeconds(fillDelay);

        FillBoard();
    }

    void DestroyFivePieces(MatchValue matchValue)
    {
        ClearAndRefill(PickRandom(FindNormalPieces(matchValue), 5));
    }

    public void DestroyFiveBluePieces()
    {
        DestroyFivePieces(MatchValue.Blue);
    }

    public void DestroyFiveGreenPieces()
    {
        DestroyFivePieces(MatchValue.Green);
    }

    public void DestroyFiveYellowPieces()
    {
        DestroyFivePieces(MatchValue.Yellow);
    }

    public void DestroyFiveOrangePieces()
    {
        DestroyFivePieces(MatchValue.Orange);
    }

    public void DestroyFivePurplePieces()
    {
        DestroyFivePieces(MatchValue.Purple);
    }

    public void DestroyFiveRedPieces()
    {
        DestroyFivePieces(MatchValue.Red);
    }

    public void DestroyTenRandomPieces()
    {
        ClearAndRefill(PickRandom(FindNormalPieces(), 10));
    }

    /// <summary>
    /// Every piece of one colour, picked at random among those on the board.
    /// </summary>
    public void DestroyAllRandomMatchValue()
    {
        // One normal piece drawn uniformly chooses the colour, so a colour with more pieces is
        // more likely; with no normal pieces nothing is cleared.
        List<GamePiece> randomPiece = PickRandom(FindNormalPieces(), 1);
        if (randomPiece.Count > 0)
        {
            ClearAndRefill(FindNormalPieces(randomPiece[0].matchValue));
        }
    }

    // La bombe prend la place d'une pièce normale
    void ReplaceWithBomb(GameObject bombPrefab)
    {
        List<GamePiece> randomPiece = PickRandom(FindNormalPieces(), 1);
        if (bombPrefab != null && randomPiece.Count > 0)
        {
            GamePiece piece = randomPiece[0];
            Destroy(piece.gameObject);
            // The bomb takes the replaced piece's cell, overwriting its grid entry and getting its
            // position and indices.
            PlaceGamePiece(Instantiate(bombPrefab).GetComponent<GamePiece>(), piece.xIndex, piece.yIndex);
        }
    }

    public void AddColorBomb()
    {
        ReplaceWithBomb(colorBombPrefab);
    }

    public void AddTwoLineBombs()
    {
        // Each call draws from a fresh FindNormalPieces list, so the two picks are made
        // separately.
        ReplaceWithBomb(rowBombPrefab);
        ReplaceWithBomb(columnBombPrefab);
    }

    public void AddTwoExplosingStars()
    {
        ReplaceWithBomb(starBombPrefab);
        ReplaceWithBomb(starBombPrefab);
    }

    LevelGoal GetLevelGoal()
    {
        // Null without a GameManager, in which case the move and second bonuses change nothing.
        return GameManager.Instance != null ? GameManager.Instance.GetComponent<LevelGoal>() : null;
    }

    public void AddThreeMoves()
    {
        LevelGoal levelGoal = GetLevelGoal();
        if (levelGoal != null)
        {
            levelGoal.movesLeft += 3;
        }
    }

    public void AddFiveSecondes()
    {
        LevelGoal levelGoal = GetLevelGoal();
        if (levelGoal != null)
        {
            // Only a level counted by Timer runs a countdown, so in a moves level these seconds
            // are stored but never counted down.
            levelGoal.timeLeft += 5;
        }
    }

    /// <summary>
    /// The normal pieces change places; bombs and collectibles keep their cells.
    /// </summary>
    public void ShuffleBonus()
    {
        PlayerPrefs.SetString("TropheeShuffle", "OK");
        StartCoroutine(ShuffleBoardRoutine());
    }

    IEnumerator ShuffleBoardRoutine()
    {
        isFinished = false;
        List<GamePiece> normalPieces = m_boardShuffler.RemoveNormalPieces(m_allGamePieces);
        m_boardShuffler.ShuffleList(normalPieces);

        // k walks the shuffled list while null cells are met column by column, x then y; cells
        // past the list's end stay null.
        int k = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (m_allGamePieces[i, j] == null && k < normalPieces.Count)
                {
                    m_allGamePieces[i, j] = normalPieces[k++];
                }
            }
        }

        m_boardShuffler.MovePieces(m_allGamePieces, swapTime);
        // isFinished turns true only after swapTime, the time given to MovePieces.
        yield return new WaitForSeconds(swapTime);
        isFinished = true;
    }
}
