// Stand-in for the Unity engine's components and packages (see ../shared/ENGINE.md): Animator,
// renderers, camera, audio, UI, EventSystem, TextMeshPro and the Input System's actions. Nothing
// is drawn or heard; each keeps the state its callers set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly List<(string state, StateMachineBehaviour behaviour)> behaviours = new List<(string, StateMachineBehaviour)>();
        readonly List<(string parameter, string method, float seconds)> events = new List<(string, string, float)>();
        string state = "";

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Fire(name);
        }

        public void ResetTrigger(string name) => triggers.Remove(name);

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value) Fire(name);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        /// <summary>Host: whether a trigger is set and not yet reset.</summary>
        public bool GetTrigger(string name) => triggers.Contains(name);

        /// <summary>Host: puts layer 0 into a state, as the controller would, entering its behaviours.</summary>
        public void Play(string stateName)
        {
            state = stateName;
            foreach (var (s, b) in behaviours.Where(x => x.state == stateName).ToList()) b.OnStateEnter(this, new AnimatorStateInfo(s), 0);
        }

        /// <summary>Host: attaches a behaviour to a state, as the controller asset would.</summary>
        public void AddBehaviour(string stateName, StateMachineBehaviour behaviour) => behaviours.Add((stateName, behaviour));

        /// <summary>Host: ties an animation event to a trigger or bool, as a clip's event would: once it is set, the method is sent after the seconds.</summary>
        public void AddEvent(string parameter, string methodName, float seconds) => events.Add((parameter, methodName, seconds));

        void Fire(string parameter)
        {
            foreach (var (_, method, seconds) in events.Where(e => e.parameter == parameter))
                Engine.Invoke(this, () => gameObject.SendMessage(method), seconds, 0);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool enabled = true;
    }

    public class LineRenderer : Component
    {
        readonly Vector3[] positions = new Vector3[2];
        public bool enabled = true;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    /// <summary>Draws nothing: gizmos are the editor's.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0f, maxValue = 1f;
        public float value { get => current; set => current = Math.Max(minValue, Math.Min(maxValue, value)); }
        public float normalizedValue => maxValue == minValue ? 0 : (current - minValue) / (maxValue - minValue);
    }

    public class Image : Behaviour { public Color color = Color.white; }

    public class Text : Behaviour { public string text = ""; }

    public class Button : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

// Scripts name this namespace but call nothing in it.
namespace UnityEngine.Animations { internal static class Empty { } }

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        internal static readonly List<InputActionMap> enabledMaps = new List<InputActionMap>();
        readonly List<InputAction> actions = new List<InputAction>();
        public string name { get; }
        public InputActionMap(string name) { this.name = name; }

        public InputAction AddAction(string name, string binding)
        {
            var action = new InputAction(name, binding);
            actions.Add(action);
            return action;
        }

        public void Enable() { if (!enabledMaps.Contains(this)) enabledMaps.Add(this); }
        public void Disable() => enabledMaps.Remove(this);

        internal static void KeyDown(KeyCode key)
        {
            foreach (InputActionMap map in enabledMaps.ToList())
                foreach (InputAction action in map.actions.Where(a => a.binding.EndsWith("/" + key.ToString().ToLowerInvariant())))
                    if (enabledMaps.Contains(map)) action.Perform();
        }
    }

    public class InputAction
    {
        public string name { get; }
        public string binding { get; }
        public event Action<CallbackContext> performed;
        public InputAction(string name, string binding) { this.name = name; this.binding = binding; }

        internal void Perform()
        {
            try { performed?.Invoke(new CallbackContext(this)); }
            catch (Exception e) { Engine.Fail(e); }
        }

        public struct CallbackContext
        {
            public InputAction action { get; }
            public CallbackContext(InputAction action) { this.action = action; }
        }
    }
}
