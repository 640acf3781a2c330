/*
 * Manages the join-and-ready lobby. Each joining player is parked under a UI spawn matching its
 * index, with input and physics switched off. The player is given sprite libraries for that index,
 * and after 0.1 s is allowed to use the UI action map. Each ready call counts up and colours that
 * slot green. When the count reaches the manager's player count, joining closes, every player is
 * switched to the Player map, unparented and kept across scenes, and GameManager gets the list and
 * advances the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.U2D.Animation;

public class CharacterSetup : MonoBehaviour
{
    public Transform[] UISpawns;

    int playersReady = 0;

    List<PlayerInput> players = new List<PlayerInput>();
    
    public PlayerInputManager playerInputManager;

    public SpriteLibraryAsset[] spriteLibrary;
    public SpriteLibraryAsset[] bubbleLibrary;

    public void OnPlayerJoined(PlayerInput playerInput)
    {
        // Passing false keeps the local transform, so the player sits at its UI spawn slot;
        // playerIndex must be below UISpawns.Length.
        playerInput.transform.SetParent(UISpawns[playerInput.playerIndex], false);
        
        players.Add(playerInput);
        playerInput.DeactivateInput();
        playerInput.GetComponent<Rigidbody2D>().simulated = false;

        playerInput.GetComponent<SpriteLibrary>().spriteLibraryAsset = spriteLibrary[playerInput.playerIndex];

        playerInput.transform.Find("BubbleGun").GetComponent<BasicBubbleGun>().bubbleLibrary =  bubbleLibrary[playerInput.playerIndex];

        // Input is turned off for 0.1 s after joining, then switched to the UI map.
        StartCoroutine(DelayAllowReady(playerInput));

    }



    public void OnPlayerReady(int playerIndex) 
    {
        playersReady++;
        var sprite = UISpawns[playerIndex].GetComponentInChildren<SpriteRenderer>();
        if(sprite != null)
        {
            sprite.color = Color.green;
        }

        // Readiness is a plain counter compared with the live player count, not a record of which
        // players are ready.
        if (playersReady == playerInputManager.playerCount)
        {
            playerInputManager.DisableJoining();
            List<GameObject> playerGos = new List<GameObject>();
            for (int i = 0; i < players.Count; i++)
            {
                players[i].SwitchCurrentActionMap("Player");
                players[i].GetComponent<Rigidbody2D>().simulated = true;
                playerGos.Add(players[i].gameObject);
                // Unparenting happens before DontDestroyOnLoad, which works only on root objects.
                players[i].transform.SetParent(null, false);
                DontDestroyOnLoad(players[i].gameObject);
            }

            GameManager.Instance.SetPlayers(playerGos);

            GameManager.Instance.AdvanceScene();

        }
    }

    IEnumerator DelayAllowReady(PlayerInput p)
    {
        yield return new WaitForSeconds(.1f);
        p.ActivateInput();
        p.SwitchCurrentActionMap("UI");

    }
}
