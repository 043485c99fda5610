/*
 * A layer that, on entering, spawns the seed prefab under SeedPos and stores it as
 * LyPlant.SeedAnim. When its close animation ends, it moves SeedPos's first child to
 * LyPlant.SeedParent. Its button sets UIManager.IsCanPlantSeed before closing.
 */
using UnityEngine;

public class LyGetSeed : XLayer
{

    public Transform SeedPos;

    public LyPlant LyPlant;

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        LyPlant.SeedAnim = Instantiate(LyPlant.SeedPrefab, SeedPos).transform;
    }

    public void OnClickTurnToPlantUI()
    {
        AudioMgr.Instance.SoundPlay("btn");
        UIManager.Instance.IsCanPlantSeed = true;
        EventCloseLayer();
    }



    public override void OnAnimCloseFinish()
    {
        SeedPos.GetChild(0).SetParent(LyPlant.SeedParent);
        base.OnAnimCloseFinish();
    }


    private bool AnimFinish()
    {
        return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
    }
}
