using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Kills the player. When one of GameManager's players is left standing, the camera zooms to that
/// winner, and the zoom then advances the scene.
/// </summary>
public class DeathHandler : MonoBehaviour
{
    public float zoomDuration = 1;

    public int playerIndex { get { return GetComponent<PlayerInput>().playerIndex; } }

    public void Die(GameObject killer)
    {
        Debug.Log("Player " + (playerIndex + 1) + " popped by " + killer.name);
        AudioManager.instance.PlayOneShot(FMODEvents.instance.PlayerDeath, transform.position);
        gameObject.SetActive(false);

        List<GameObject> standing = GameManager.Instance.players.FindAll(player => player.activeSelf);
        if (standing.Count == 1)
        {
            Camera.main.GetComponent<CShake>().ZoomToWinner(zoomDuration, standing[0].transform);
        }
    }
}
