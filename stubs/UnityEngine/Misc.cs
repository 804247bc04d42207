// Stands in for the Unity engine's Debug, Screen, Camera, Animator, renderers, colliders and assets.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Out.WriteLine(message);
    }

    public static class Screen
    {
        public static int width = 1280, height = 720, sleepTimeout = -2;
    }

    public class Camera : Behaviour
    {
        public float depth;
        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.gameObject.tag == "MainCamera");
        static float Scale(float z) => Screen.height / 2f / (z * (float)Math.Tan(30 * Mathf.Deg2Rad));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float s = Scale(d.z);
            return new Vector3(Screen.width / 2f + d.x * s, Screen.height / 2f + d.y * s, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float s = Scale(p.z);
            return transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) / s, (p.y - Screen.height / 2f) / s, p.z);
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        float stateTime, lastTime = float.NaN;
        public void Play(string stateName) { stateTime = 0; lastTime = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!float.IsNaN(lastTime) && isActiveAndEnabled) stateTime += (Time.time - lastTime) * speed;
            lastTime = Time.time;
            return new AnimatorStateInfo { normalizedTime = stateTime };
        }
        public void SetTrigger(string name) { }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider { }

    public class CharacterController : Collider
    {
        public float height = 2;
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class TextAsset : Object
    {
        public string text;
    }
}
