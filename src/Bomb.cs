/*
 * A game piece that also holds its bomb kind and explosion flags.
 */
using UnityEngine;

public class Bomb : GamePiece
{
    public BombType bombType;

    public bool isExplosing;

    public bool isDoubleExplosing;
}

public enum BombType
{
    None,
    Column,
    Row,
    Color,
    Star
}
