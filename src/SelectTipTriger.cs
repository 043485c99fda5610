/*
 * Plays the "spin" sound whenever a 2D collider enters this trigger.
 */
using UnityEngine;


public class SelectTipTriger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        AudioMgr.Instance.SoundPlay("spin");
    }
}
