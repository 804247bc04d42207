/*
 * Holds the overall game state, ChooseRole until loadGameLevel sets GameRun.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameState gamestate = GameState.ChooseRole;

    void Awake()
    {
        Instance = this;
    }
}
