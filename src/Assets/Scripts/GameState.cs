/*
 * Lists the top-level game screens and phases, from GAME_INIT at zero.
 */
using UnityEngine;

public enum GameState
{
    GAME_INIT = 0,
    MAIN_MENU,
    PACK_SELECT,
    SHIFT_SELECT,
    GAMEPLAY,
    CREDITS,
    ACHIEVEMENTS,
    LOADING
}
