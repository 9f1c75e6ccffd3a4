/*
 * Each frame, copies SourceImage's sprite onto this object's Image, and hides that Image when no
 * source is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteMatch : MonoBehaviour
{
    public Image SourceImage;
    Image image; 
    void Start()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        if (SourceImage != null)
        {
            image.enabled = true;
            image.sprite = SourceImage.sprite; 
        }
        else
            image.enabled = false; 
    }
}
