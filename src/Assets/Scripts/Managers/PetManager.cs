/*
 * Spawns a pet under PetParent once purchases are loaded, using the large sprite when the large
 * pet purchase is owned and otherwise the small one. CheckForPet runs on each LoadedPurchases
 * event. The spawned flags stop repeated events from creating duplicates, and owning the large pet
 * destroys a previously spawned small pet before the large one is created.
 */
using UnityEngine;

public class PetManager : MonoBehaviour
{
    public Transform PetParent;
    public GameObject PetPrefab;

    public Sprite LargePetSprite;
    public Sprite SmallPetSprite;

    private bool spawnedSmall;
    private bool spawnedLarge;

    public GameObject petObj;

    private void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedPurchases, CheckForPet);
    }

    public void CheckForPet()
    {
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.pet_large))
        {
            //delete existing small one
            if (spawnedSmall && petObj != null)
            {
                Destroy(petObj);
            }

            //spawn the large one
            if (!spawnedLarge)
            {
                // The large pet is created only once, because spawnedLarge stays set for later
                // events.
                SpawnPet(LargePetSprite);
                spawnedLarge = true;
            }
            
        } else if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.pet_small))
        {
            if (!spawnedSmall)
            {
                SpawnPet(SmallPetSprite);
                spawnedSmall = true;
            }
            
        }
    }

    private void SpawnPet(Sprite sprite)
    {
        petObj = Instantiate(PetPrefab, PetParent);
        // Moves the pet to the end of PetParent's children, then places it at a fixed local
        // offset.
        petObj.transform.SetAsLastSibling();
        petObj.transform.localPosition = new Vector3(1, -5);
        petObj.GetComponent<Pet>().spriteRenderer.sprite = sprite;
    }
}
