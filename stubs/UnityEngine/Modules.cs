// Stand-in for the Unity engine's UI text, visual effect and input system packages.
using System;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Component
    {
        [SerializeField] private string[] names = { };
        [SerializeField] private Vector4[] values = { };

        public Vector4 GetVector4(string name) => values[Array.IndexOf(names, name)];

        public void SetVector4(string name, Vector4 value)
        {
            int i = Array.IndexOf(names, name);
            if (i >= 0)
            {
                values[i] = value;
                return;
            }
            names = names.Append(name).ToArray();
            values = values.Append(value).ToArray();
        }
    }
}

namespace UnityEngine.InputSystem
{
    using UnityEngine.InputSystem.UI;

    public class PlayerInput : MonoBehaviour
    {
        private static int joiningIndex;

        public int playerIndex { get; private set; }
        public InputSystemUIInputModule uiInputModule { get; set; }

        private void Awake() => playerIndex = joiningIndex;

        /// <summary>Spawns a player from the prefab, as PlayerInputManager does when a device joins.</summary>
        public static PlayerInput Instantiate(GameObject prefab, int playerIndex)
        {
            joiningIndex = playerIndex;
            return Object.Instantiate(prefab).GetComponent<PlayerInput>();
        }
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object value;
            public CallbackContext(object value) { this.value = value; }
            /// <summary>
            /// ReadValue casts back whatever the host passed to the constructor, unlike Unity,
            /// whose context reads the value from the action's control.
            /// </summary>
            public T ReadValue<T>() where T : struct => (T)value;
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : MonoBehaviour { }
}
