/*
 * Data for a spawned event; init copies sprite and sound from a template, but not eventDelegate.
 */
using UnityEngine;

public class EventSpawnData : ScriptableObject
{
    public delegate void EventDelegate();

    public Sprite sprite;
    public AudioData sound;
    public EventDelegate eventDelegate;

    public virtual void init(EventSpawnData s)
    {
        sprite = s.sprite;
        sound = s.sound;
    }
}
