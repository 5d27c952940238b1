/*
 * Inspector-filled list of child skinned renderers.
 */
using UnityEngine;

public class ChildRenderersSelection : MonoBehaviour {

    public SkinnedMeshRenderer[] childRenderers;

}
