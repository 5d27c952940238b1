using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades an Image's alpha towards 1 (FadeIn) or 0 (FadeOut) at speed per second.
/// </summary>
public class FadeInFadeOut : MonoBehaviour
{
    public Image image;
    public float speed = 1f;

    private float targetAlpha;

    void Awake()
    {
        targetAlpha = image.color.a;
    }

    public void FadeIn()
    {
        targetAlpha = 1f;
    }

    public void FadeOut()
    {
        targetAlpha = 0f;
    }

    void Update()
    {
        Color color = image.color;
        color.a = Mathf.MoveTowards(color.a, targetAlpha, speed * Time.unscaledDeltaTime);
        image.color = color;
    }
}
