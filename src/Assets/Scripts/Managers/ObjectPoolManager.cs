using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour
{
    private Dictionary<string, List<GameObject>> objects = new Dictionary<string, List<GameObject>>();

    public bool canGrow = true;

    void Start()
    {
    }

    public void Clear()
    {
        foreach (string key in objects.Keys)
        {
            foreach (GameObject item in objects[key]) { 
                Destroy(item);
            }
            
        }
        objects.Clear();
    }

    /// <summary>
    /// get an object by its name, if inactive then reuse if not then create new gameobject of that type
    /// </summary>
    public GameObject GetObject(GameObject type) {

        if (objects.ContainsKey(type.name))
        {
            List<GameObject> list = objects[type.name];

            if ( list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] != null && !list[i].activeInHierarchy)
                    {
                        list[i].SetActive(true);
                       
                        return list[i];
                    }
                }
            }
        }
        else
        {
            objects[type.name] = new List<GameObject>();
        }

        //if we havent returned then something went wrong and we should make it
        if (canGrow && type != null)
        {
            GameObject temp = Instantiate(type);

            if (objects[type.name]== null)
            {
                objects[type.name] = new List<GameObject>();
            }
            //add this to our list
            objects[type.name].Add(temp);
            return temp;
        }
        
        return null;
    }

}
