/*
 * Base wildcard behaviour that holds its tile sprite and a match, with an overridable effect hook
 * that does nothing here.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
    public class Wildcard : MonoBehaviour
    {
        public Sprite sprite;
        public Match match;
           
        public Wildcard()
        {
        }
        public virtual void spawnFX(Vector3 position1, Vector3 position2)
        {
        }
    }
}
