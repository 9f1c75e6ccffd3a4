/*
 * A pooled world object that pays out a resource or a random item when tapped, then hides itself
 * and deactivates after a delay. The pool reactivates it through OnEnable, which resets the timer
 * and shows the sprite and collider again. Clicked grants the reward and sets startDestruction,
 * after which Update counts up to destructTime and deactivates the object. OnDisable removes it
 * from the tap object manager's CurrentSpawnedObjects list. Item rewards arrive later through the
 * OnGetItemDrop callback, which places a pooled explosion one unit above the object.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Responses;

public class TappableObject : MonoBehaviour
{
    public TappableObjectData data;
    public bool startDestruction;
    /// <summary>
    /// Seconds between a tap and deactivation; the object stays active but invisible during this
    /// time.
    /// </summary>
    private float destructTime = 10;
    private float destructTimer;

    public GameObject itemExplosionPrefab;

    private void Update()
    {
        if (startDestruction)
        {
            destructTimer += Time.deltaTime;
            if (destructTimer > destructTime)
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        destructTimer = 0;
        startDestruction = false;

        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<CircleCollider2D>().enabled = true;
    }

    private void OnDisable()
    {
        // Runs on every deactivation, including the one Update triggers, so the spawn list only
        // holds objects that are still live.
        ApplicationManager.instance.gameManager.tapObjectManager.CurrentSpawnedObjects.Remove(gameObject);
    }

    public void SetData(TappableObjectData _data)
    {
        data = _data;

        GetComponent<SpriteRenderer>().sprite = data.sprite;
    }

    public void SetPosition(Vector2 pos)
    {
        transform.localPosition = pos;
        // The StickToGround component gets the same start position, so both places agree on where
        // the object sits.
        GetComponent<StickToGround>().SetStartPos(pos);
    }

    public void Clicked()
    {
        // Ignores extra taps during the hidden countdown, so one object cannot pay out twice.
        if (startDestruction)
        {
            return;
        }

        if (data.resourceType == ResourceType.Item)
        {
            ApplicationManager.instance.gameManager.itemManager.GetRandomItem(OnGetItemDrop);
            
        }
        else
        {
            int amt = data.rewardAmt;

            // Owning the pet_large purchase doubles non-item rewards, e.g. a rewardAmt of 5
            // becomes 10.
            if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.pet_large))
            {
                amt *= 2;
            }

            ApplicationManager.instance.gameManager.resourceManager.AddResources(data.resourceType, amt, true, transform.localPosition + new Vector3(0, 1));
            ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.gameManager.resourceManager.ResourceSounds[data.resourceType]);
        }

        // The object is only hidden, not disabled, so the timer keeps running and the item
        // callback can still read its position.
        startDestruction = true;
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;
    }

    private void OnGetItemDrop(LogEventResponse response)
    {
        // Unity's overloaded == is true for a destroyed object, so a response that arrives after
        // destruction does nothing.
        if(gameObject == null)
        {
            return;
        }
        ItemData item = ApplicationManager.instance.gameManager.itemManager.ReadItemResponse(response);

        ApplicationManager.instance.gameManager.playerManager.AddItemToMule(item, null, false);

        GameObject explosion = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(itemExplosionPrefab);
        explosion.GetComponent<SpriteRenderer>().sprite = item.icon;
        explosion.transform.SetParent(ApplicationManager.instance.gameManager.uiManager.resourceExplosionParent, false);
        explosion.transform.localPosition = transform.localPosition + new Vector3(0, 1);

        // The explosion's parent and position are set before its CharacterAnimator is given the
        // same point one unit above the object.
        explosion.GetComponent<CharacterAnimator>().SetPosition(transform.localPosition + new Vector3(0, 1));
    }
}
