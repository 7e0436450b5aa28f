/*
 * Activates its game-over screen on GameOver; Awake stores this component in the static instance.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [SerializeField]
    private GameObject gameOverScreen;

    public void Awake()
    {
        instance = this;
    }

    public void GameOver()
    {
        gameOverScreen.SetActive(true);
    }
}
