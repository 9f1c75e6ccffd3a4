/*
 * Mirrors the equipment sprites of the first character from the player manager onto a set of UI
 * Images. Until a non-empty character list is available, it retries every frame. Once the list is
 * found, it looks up the Cape, Head, Chest, Boots, Gloves, Weapon2 and Weapon1 children of the
 * character's sprite transform and caches their SpriteRenderers. From then on, each frame copies
 * every renderer's sprite into the matching Image and hides Images whose source has no sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterMapSprite : MonoBehaviour
{
    public Image capeImage;
    public Image headImage;
    public Image chestImage;
    public Image bootsImage;
    public Image glovesImage;
    public Image Weapon2Image;
    public Image Weapon1Image;

    //input sprite 

    SpriteRenderer scapeImage;
    SpriteRenderer sheadImage;
    SpriteRenderer schestImage;
    SpriteRenderer sbootsImage;
    SpriteRenderer sglovesImage;
    SpriteRenderer sWeapon2Image;
    SpriteRenderer sWeapon1Image;


    bool init; 

    void Start()
    {
        
    }

    void Update()
    {
        // Lookup happens in Update and is retried because the character list may be null or empty
        // at first; init stops further lookups after success.
        if(!init)
        {
            var list = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
            if (list != null && list.Count > 0)
            {
                init = true;
                Character character = list[0];

                scapeImage = character.CharacterSpriteTransform.Find("Cape").GetComponent<SpriteRenderer>();
                sheadImage = character.CharacterSpriteTransform.Find("Head").GetComponent<SpriteRenderer>();
                schestImage = character.CharacterSpriteTransform.Find("Chest").GetComponent<SpriteRenderer>();
                sbootsImage = character.CharacterSpriteTransform.Find("Boots").GetComponent<SpriteRenderer>();
                sglovesImage = character.CharacterSpriteTransform.Find("Gloves").GetComponent<SpriteRenderer>();
                sWeapon2Image = character.CharacterSpriteTransform.Find("Weapon2").GetComponent<SpriteRenderer>();
                sWeapon1Image = character.CharacterSpriteTransform.Find("Weapon1").GetComponent<SpriteRenderer>();
            }
        }

        if(init)
        {
            SetSprite(capeImage, scapeImage);
            SetSprite(headImage, sheadImage);
            SetSprite(chestImage, schestImage);
            SetSprite(bootsImage, sbootsImage);
            SetSprite(glovesImage, sglovesImage);
            SetSprite(Weapon2Image, sWeapon2Image);
            SetSprite(Weapon1Image, sWeapon1Image);
        }
    }

    /// <summary>
    /// Hides the target Image rather than leaving an old sprite when the renderer is missing or has
    /// no sprite.
    /// </summary>
    void SetSprite(Image i, SpriteRenderer s)
    {
        if (s != null && s.sprite != null)
        {
            i.enabled = true;
            i.sprite = s.sprite;
        }
        else
            i.enabled = false; 
    }
}
