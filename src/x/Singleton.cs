/*
 * Gives each derived component a static instance reference. Persistent copies keep the first
 * instance alive across scene loads and destroy later duplicates' game objects, while
 * non-persistent copies overwrite the reference with whichever wakes last.
 */
using UnityEngine;

namespace norletia.unity.x
{
	public class Singleton<Instance> : MonoBehaviour where Instance : Singleton<Instance>
    {
        public static Instance instance;
        public bool persistent = true;
        public readonly bool isSingleton = true;

        /// <summary>
        /// Derived classes that override Awake must call this base, or instance is never set.
        /// </summary>
        public virtual void Awake()
        {
            if (persistent)
            {
                // Uses Unity's object truthiness, so a destroyed earlier instance counts as
                // absent.
                if (!instance)
                {
                    instance = this as Instance;
                    DontDestroyOnLoad(instance.gameObject);
                    Debug.Log("<SINGLETON-PERSISTENT> " + instance.gameObject.name + "<" + instance.gameObject.GetInstanceID() + ">");
                }
                else
                {
                    DestroyObject(gameObject);
                }
            }
            else
            {
                instance = this as Instance;
            }
        }
    }
}
