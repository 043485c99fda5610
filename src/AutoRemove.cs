using UnityEngine;

public class AutoRemove : MonoBehaviour
{
	#region 继承
	public void PlayEffect(float disactiveTime)
	{
		// Turning the object off first re-runs activation even when it is already active; a replay
		// drops the earlier play's pending turn-off.
		gameObject.SetActive(false);
		gameObject.SetActive(true); 
		CancelInvoke("DisActive");
		Invoke("DisActive", disactiveTime);
	}

	protected void DisActive()
	{
		gameObject.SetActive(false);
	}
	#endregion
}
