/*
 * Moves as a physics body until explodeAfter seconds pass, then deploys once. On deploy it drops
 * its first child, plays its sound, stops, and spawns its payload carrying the attacker, target,
 * tap damage and ability data. The payload's AbilityAction is filled in before its Init runs,
 * because the actions read these fields inside Init.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
    // Start is called before the first frame update
    void Start()
    {
       rb2d = this.GetComponent<Rigidbody2D>();
       playSound = this.GetComponent<PlaySfxrSound>();
    }

    // Update is called once per frame
    void Update()
    {
       timer += Time.deltaTime;
       // The deployed flag keeps Deploy to one call, because the timer keeps running afterwards.
       if (timer > explodeAfter && !deployed) {
           Deploy();
       }   
    }

    void Deploy() {
        deployed = true;
        // Removes the first child object while the projectile object itself stays in the scene.
        Destroy(this.transform.GetChild(0).gameObject);
        playSound.Play();
        rb2d.velocity = Vector2.zero;
        if (payLoad != null) {
           GameObject obj = Instantiate(
               payLoad, 
               ApplicationManager.instance.gameManager.abilityManager.AbilityPayloadParentTransform
           );
           AbilityAction action = obj.GetComponent<AbilityAction>();
           action.character = character;
           action.creature = creature;
           action.TapDmg = tapDamage;
           action.abilityObjectData = abilityObjectData;
           action.Init();
           // Set after Init, so this position overrides any position an action assigns during
           // Init.
           obj.transform.localPosition = this.transform.localPosition;
        
        }
    }

    public GameObject payLoad; 

    public Character character;
    public Creature creature;
    public AbilityObjectData abilityObjectData;

    public float explodeAfter = 0.3f;
    private float timer;

    private Rigidbody2D rb2d;

    private PlaySfxrSound playSound;

    public float tapDamage;

    bool deployed;
}
