// Stand-in for Unity's Input System: the host's typed lines stand for gamepads. Not Unity's code;
// only what the game, the host and the tests call.
namespace UnityEngine.InputSystem {
    public class InputAction {
        public struct CallbackContext {
            internal object value;
            public T ReadValue<T>() where T : struct => (T)value;
        }
    }

    public class PlayerInput : MonoBehaviour {
        public int playerIndex { get; internal set; }

        // A device acts: On<action> of the components on this object gets the value.
        public void Perform(string action, object value) =>
            gameObject.SendMessage("On" + action, new InputAction.CallbackContext {value = value});
    }

    public class PlayerInputManager : MonoBehaviour {
        public GameObject playerPrefab;
        int joined;

        // Sends OnPlayerJoined to the components of this object, as Unity's "Send Messages".
        public PlayerInput JoinPlayer() {
            var input = Instantiate(playerPrefab, null).GetComponent<PlayerInput>();
            input.playerIndex = joined++;
            gameObject.SendMessage("OnPlayerJoined", input);
            return input;
        }
    }
}
