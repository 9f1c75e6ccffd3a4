/*
 * Each click spawns a prefab as a child of this button and sets the Image on it to one of two
 * sprite-and-colour pairs. With shouldUseToggle off, the first pair is always used. Otherwise the
 * pairs alternate, starting from toggle's value: true gives first, second, first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpawnPrefabButton : MonoBehaviour
{
    Button btn;
    public GameObject spawnPrefab;
    public Sprite word1;
    public Sprite word2;
    public Color color1;
    public Color color2;
    public bool shouldUseToggle = true;
    public bool toggle = true;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        GameObject go = Instantiate(spawnPrefab, transform);
        
        if(toggle || !shouldUseToggle)
        {
            // The spawned prefab must have an Image component.
            Image image = go.GetComponent<Image>();
            image.sprite = word1;
            image.color = color1;
        } else
        {
            Image image = go.GetComponent<Image>();
            image.sprite = word2;
            image.color = color2;
        }
        toggle = !toggle;
    }
}
