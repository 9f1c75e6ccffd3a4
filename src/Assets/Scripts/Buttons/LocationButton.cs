/*
 * Represents a map location that a click adds to or removes from the chosen route before showing
 * the zone's reward. The button keeps its own ScriptableObject copy of the location data.
 * SetLocationData replaces that copy. SetEventLocationData overlays an event's settings onto the
 * copy and marks it as having an event.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Core;




public class LocationButton : MonoBehaviour

{

    public Button btn;

    public int locationIndex;

    /// <summary>
    /// A successful add clears this, so the next click removes the location; nothing here sets it
    /// back to true.
    /// </summary>
    public bool canAdd = false;

    public LocationData data;



    void Awake()

    {

        btn = GetComponent<Button>();

        btn.onClick.AddListener(Clicked);

    }



    public void SetLocationData(LocationData _data)

    {

        // New instances keep this button's data separate from the passed object; init fills the
        // base data.
        LocationData temp = ScriptableObject.CreateInstance<LocationData>();

        temp.prefix = _data.prefix;

        temp.suffix = _data.suffix;

        temp.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();

        temp.baseLocationData.init(_data.baseLocationData);



        data = temp;

    }



    public void SetEventLocationData(LocationData _data)

    {

        LocationData temp = ScriptableObject.CreateInstance<LocationData>();

        temp.prefix = _data.prefix;

        temp.suffix = _data.suffix;

        temp.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();

        temp.baseLocationData.init(_data.baseLocationData);



        // With no earlier data the event copy is taken whole, and hasEvent stays unset on this
        // path.
        if (data == null)

        {

            data = temp;

            return;

        }



        // Each field comes from the event only when it carries a value: the type when
        // UseMyLocationType is set, lists when non-empty, a probability above 0, and a non-null
        // background. For example, an event with two bosses and an empty creaturePool replaces
        // only bossPool.
        if(temp.baseLocationData.UseMyLocationType == true)

        {

            data.baseLocationData.type = temp.baseLocationData.type;

        }

        if(temp.baseLocationData.bossPool.Count > 0)

        {

            data.baseLocationData.bossPool = temp.baseLocationData.bossPool;

        }

        if(temp.baseLocationData.creaturePool.Count > 0)

        {

            data.baseLocationData.creaturePool = temp.baseLocationData.creaturePool;

        }

        if(temp.baseLocationData.detailSprites.Count > 0)

        {

            data.baseLocationData.detailSprites = temp.baseLocationData.detailSprites;

        }

        if(temp.baseLocationData.eventPool.Count > 0)

        {

            data.baseLocationData.eventPool = temp.baseLocationData.eventPool;

        }

        if(temp.baseLocationData.eventPool.Count > 0)

        {

            data.baseLocationData.eventPool = temp.baseLocationData.eventPool;

        }

        if(temp.baseLocationData.eventProbability > 0f)

        {

            data.baseLocationData.eventProbability = temp.baseLocationData.eventProbability;

        }

        if(temp.baseLocationData.groundSprites.Count > 0)

        {

            data.baseLocationData.groundSprites = temp.baseLocationData.groundSprites;

        }

        if(temp.baseLocationData.LocationBackground != null)

        {

            data.baseLocationData.LocationBackground = temp.baseLocationData.LocationBackground;

        }

        if(temp.baseLocationData.tappableObjectPool.Count > 0)

        {

            data.baseLocationData.tappableObjectPool = temp.baseLocationData.tappableObjectPool;

        }



        // The temporary objects are destroyed once their values are moved over, so each call
        // leaves no extra instances.
        Destroy(temp.baseLocationData);

        Destroy(temp);



        data.hasEvent = true;

    }



    public void Clicked()

    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
		if (canAdd)

		{

            ApplicationManager.instance.gameManager.routeManager.AddLocationToRoute(locationIndex);

            canAdd = false;

        } else

		{

            ApplicationManager.instance.gameManager.routeManager.RemoveFromChosenRoute(locationIndex);

        }



        // The reward is shown after both adding and removing.
        ApplicationManager.instance.gameManager.uiManager.ShowMapZoneReward(data.baseLocationData.type);

    }

}
