// A stand-in for the Unity engine: the other parts that the scripts use. No renderer, sound device,
// input device or asset pipeline: what they would show or play is a line on standard output at most.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;
        // Handed in by the host, as a controller would hold them.
        public List<AnimationClip> clips = new List<AnimationClip>();
        string state = "";
        float end;

        // The state lasts while its clip plays out at the animator's speed.
        public void Play(string stateName)
        {
            state = stateName;
            end = Time.time + (clips.FirstOrDefault(c => c.name == stateName)?.length ?? 0) / speed;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(Time.time < end ? state : "");
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) => this.state = state;

        public bool IsName(string name) => name == state;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        // Linear between keys, holding the end values outside them.
        public float Evaluate(float time)
        {
            int next = Array.FindIndex(keys, k => k.time >= time);
            if (next <= 0)
            {
                return next == 0 ? keys[0].value : keys[^1].value;
            }
            Keyframe a = keys[next - 1], b = keys[next];
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip?.name);
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class Canvas : Behaviour
    {
    }

    // Emits nothing; the host sets main.duration.
    public class ParticleSystem : Component
    {
        public MainModule main;

        public struct MainModule
        {
            public float duration;
        }
    }
}

namespace UnityEngine.AI
{
    // The whole ground is walkable: the agent walks straight to its destination on the ground plane.
    public class NavMeshAgent : Behaviour
    {
        public float speed;
        public Vector3 velocity;
        Vector3? destination;

        public bool isOnNavMesh => true;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void ResetPath() => destination = null;

        internal void Move(float deltaTime)
        {
            Vector3 way = destination is Vector3 d ? new Vector3(d.x - transform.position.x, 0, d.z - transform.position.z) : Vector3.zero;
            Vector3 step = way.normalized * Math.Min(speed * deltaTime, way.magnitude);
            velocity = step / deltaTime;
            if (step != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(step);
                transform.position += step;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loaded at the end of the frame by the Host's builder for that index.
        public static void LoadScene(int sceneBuildIndex) => Host.sceneToLoad = sceneBuildIndex;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        // Made by the host, which calls the scripts' handlers as the player's input component would.
        public struct CallbackContext
        {
            readonly object value;

            public CallbackContext(bool performed, object value = null)
            {
                this.performed = performed;
                this.value = value;
            }

            public bool performed { get; }

            public T ReadValue<T>() where T : struct => value is T v ? v : default;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    public class VolumeProfile : ScriptableObject
    {
        readonly List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component is not null;
        }
    }

    public class FloatParameter
    {
        public float value;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class ColorAdjustments : VolumeComponent
    {
        public FloatParameter saturation = new FloatParameter();
    }

    public class ChromaticAberration : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter();
    }
}
