/*
 * Shared enumerations for anchor positions, hair and dress-up steps, make-up kinds, and match
 * states used across the game.
 */
using UnityEngine;

public enum AnchorPos
{
    center,
    top,
    bottom,
    left,
    right,
    topleft,
    topright,
    bottomleft,
    bottomright
}

public enum HairUpType
{
    None,
    HeadStyle,
    HighLights,
    HairDye

}


public enum HairStep
{
    Shampoo,
    Sprinkler,
    Blower,
    HairCurler,
    Rebonding,
    HeadStyle,
    HighLights,
    HairDye,
    None
}

/// <summary>
/// DressUpType, MakeUpType, MatchType and MatchFinishType start None at 1, so the members after it
/// count from 2, for example Cloth = 2.
/// </summary>
public enum DressUpType
{
    None = 1,
    Cloth,
    Dress,
    Shoes,
    SportCoat,
    Head
}

public enum MakeUpType
{
    None = 1,
    Brow,
	Liner,
	Shadow,
    Lash,
    Blusher,
    Lipstick,
	Contact,

}

public enum MatchType
{
    None = 1,
    Floor,
    Bridge

}

public enum MatchFinishType
{
    None = 1,
    Part1,
    Part2,
    Part3
}

public enum MatchMoveType
{
    None = 0,
    Left,
    Right,
    Near
}
