/*
 * Empty component that Cell uses to find the renderer showing a decoration or lock sprite.
 */
using UnityEngine;

namespace norletia.unity.bakuro {
public class Decoration : MonoBehaviour
{
    public Decoration () {}
}
}
