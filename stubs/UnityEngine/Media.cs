// Stand-in for Unity: sound, animation and rendering reduced to what can be seen in a console.
// An AudioSource prints the clip that it plays and an Animator the triggers that it is given;
// art is a plain named object. Not Unity's code; only what the game, the host and the tests call.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object { }

    public class Material : Object { }

    public class AudioSource : Component {
        public AudioClip clip;
        public bool playOnAwake;

        void OnEnable() {
            if (playOnAwake)
                Play();
        }

        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name} sound {clip.name}");
        public void Stop() { }
    }

    public class Animator : Component {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) => Console.WriteLine($"{gameObject.name} {name}");
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;

        internal override Component Copy() {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, object>();
            return copy;
        }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class LineRenderer : Component {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class SkinnedMeshRenderer : Component {
        public Material[] materials;
    }

    public class Camera : Component { }
}
