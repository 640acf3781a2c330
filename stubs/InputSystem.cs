// Stand-in for Unity's Input System package (UnityEngine.InputSystem), not the package: players
// join through PlayerInputManager, and the host performs their actions.
namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;

            internal CallbackContext(object value) => this.value = value;

            public bool performed => true;
            public T ReadValue<T>() where T : struct => value is T read ? read : default;
        }
    }

    public class InputActionMap
    {
        public string name;
    }

    public class PlayerInput : MonoBehaviour
    {
        bool active = true;

        public int playerIndex { get; internal set; }
        public bool inputIsActive => active;
        public InputActionMap currentActionMap { get; private set; } = new InputActionMap { name = "Player" };

        public void ActivateInput() => active = true;
        public void DeactivateInput() => active = false;
        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap = new InputActionMap { name = mapNameOrId };

        /// <summary>
        /// For the host, as a device would: the action reaches this player's objects as the message
        /// "On" + action while input is active and the map is current.
        /// </summary>
        public void Perform(string map, string action, object value = null)
        {
            if (active && currentActionMap.name == map) Host.Send(gameObject, "On" + action, true, new InputAction.CallbackContext(value));
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        bool joining = true;

        public GameObject playerPrefab;
        public int playerCount { get; private set; }

        public void DisableJoining() => joining = false;

        /// <summary>
        /// Instantiates the player prefab with the next index and tells this object's components
        /// through OnPlayerJoined. Nothing joins once joining is disabled.
        /// </summary>
        public PlayerInput JoinPlayer()
        {
            if (!joining) return null;
            var player = Instantiate(playerPrefab).GetComponent<PlayerInput>();
            player.playerIndex = playerCount++;
            Host.Send(gameObject, "OnPlayerJoined", false, player);
            return player;
        }
    }
}
