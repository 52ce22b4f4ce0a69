// Stand-in for the MoreMountains.Tools asset (the platformer framework's tool kit): the singletons,
// the debug ray cast and the animator helpers that the game's scripts call.
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>Instance is the one in the scene, or a new one on a new game object.</summary>
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance => _instance != null ? _instance : _instance = SingletonLookup.FindOrCreate<T>();

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }

    /// <summary>A singleton that survives scene loads; a later copy destroys itself.</summary>
    public class PersistentSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance => _instance != null ? _instance : _instance = SingletonLookup.FindOrCreate<T>();

        protected virtual void Awake()
        {
            if (_instance == null || _instance == this)
            {
                _instance = this as T;
                DontDestroyOnLoad(transform.root.gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    static class SingletonLookup
    {
        /// <summary>The one in the scene, or a new one on a new game object.</summary>
        internal static T FindOrCreate<T>() where T : Component
        {
            T found = Object.FindObjectOfType<T>();
            return found != null ? found : new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }

    public static class MMDebug
    {
        public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask,
            Color color, bool drawGizmo = false) =>
            Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
    }

    public static class MMAnimator
    {
        public static void UpdateAnimatorBool(this Animator animator, string parameterName, bool value) =>
            animator.SetBool(parameterName, value);

        public static void UpdateAnimatorFloat(this Animator animator, string parameterName, float value) =>
            animator.SetFloat(parameterName, value);
    }
}
