/*
 * Turns a held press on this element into repeated calls to LyPlant.OnClickAddCurLevelExe, about
 * one every 0.13 seconds. A press resets LyPlant.ComboTimes, and each repeat raises it by one up
 * to 10. Releasing or leaving the element stops the repeats.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LongPressGrade : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler {

    public LyPlant LyPlant;

    private const float delay1 = 0.13f;

    private bool isDown = false;
    private float lastIsDownTime;


    void OnEnable()
    {
        isDown = false;
    }

    void Update()
    {
        // The first repeat fires only after the press has been held longer than delay1, so a quick
        // tap triggers nothing here.
        if (isDown && Time.time - lastIsDownTime > delay1)
        {
            if(LyPlant.ComboTimes<10)
            {
                LyPlant.ComboTimes++;
            }
            LyPlant.OnClickAddCurLevelExe();
            lastIsDownTime = Time.time;
        }
    }
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        isDown = true;
        LyPlant.ComboTimes = 0;
        lastIsDownTime = Time.time;
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isDown = false;
    }


}
