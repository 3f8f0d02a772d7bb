/*
 * Downloads the current subject's image and shows it as the main texture of this object's mesh.
 * The onEventDisplaySubject broadcast starts a coroutine that loads the URL with WWW, rescales any
 * image that is not 512×512, and assigns the result. Unity exceptions are logged, not rethrown.
 */
using UnityEngine;
using System.Collections;
namespace norletia.unity.bakuro {
[RequireComponent(typeof(MeshRenderer))]
public class Display : MonoBehaviour
{
    private const int TW = 512;
    private const int TH = 512;

    public Display() { }

	void Start () { _Start(); }

	public void onEventDisplaySubject () { _onEventDisplaySubject(); }

    private void _Start () {}

    private void _onEventDisplaySubject () {
        if (Model.instance.subject != null && Model.instance.subject.urlImage != null) {
            StartCoroutine(coTexture(Model.instance.subject.urlImage));
        }
    }

    private IEnumerator coTexture (string url) {
        WWW www = new WWW(url);
        yield return www;
        try {
            Texture2D texture = www.texture;
            Texture2D scaledtexture = texture;
            // A 256×256 image is rescaled, while a 512×512 one is used as is.
            if(texture.width != TW || texture.height != TH) {
                scaledtexture = ScaleTexture2D(texture, TW, TH);
            }
            Renderer renderer = gameObject.GetComponent<MeshRenderer>();
            renderer.material.mainTexture = scaledtexture;
        } catch (UnityException x) {
            Debug.Log (x);
        }
        yield return null;
    }

    private static Texture2D ScaleTexture2D (Texture2D source, int sw, int sh) {
        Texture2D dest = source;
        try {
            // With a non-positive size the source is returned unscaled.
            if(sw > 0 && sh > 0) { // needed for unit test
                dest = new Texture2D(sw, sh, source.format, true);
                Color[] pix = dest.GetPixels(0);
                // Pixel i maps to column i % sw and row i / sw, each scaled to 0..1 for bilinear
                // sampling. With sw=512, i=1025 gives column 1 and row 2, so u=1/512 and v=2/512.
                float rw = (float)1/sw;
                float rh = (float)1/sh;
                for(int i = 0; i < pix.Length; i++) {
                    float w = rw * (i % sw);
                    float h = rh * Mathf.Floor(i / sw);
                    pix[i] = source.GetPixelBilinear(w, h);
                }
                dest.SetPixels (pix, 0);
                dest.Apply();
            }
        }catch(UnityException x) {
            Debug.Log(x);
        }
        return dest;
    }
}
}
