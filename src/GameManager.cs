using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the players across scenes and moves the match on from one scene to the next.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public List<GameObject> players = new List<GameObject>();

    private void Awake()
    {
        // Kept across scene loads; a later copy destroys itself, as AudioManager does.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetPlayers(List<GameObject> players)
    {
        this.players = players;
    }

    /// <summary>
    /// Brings every player back and loads the next scene. After the last one the match goes on
    /// in scene 1, the first after the lobby.
    /// </summary>
    public void AdvanceScene()
    {
        players.ForEach(player => player.SetActive(true));
        int next = SceneManager.GetActiveScene().buildIndex + 1;
        SceneManager.LoadScene(next < SceneManager.sceneCountInBuildSettings ? next : 1);
    }
}
