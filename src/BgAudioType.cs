/*
 * Names three background audio states: unknow, hall and game.
 */
using UnityEngine;

public enum BgAudioType
{
    unknow,
    hall,
    game
}
