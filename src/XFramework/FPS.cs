/*
 * Draws a red, bold on-screen frame-rate readout. Update keeps a smoothed frame time, and OnGUI
 * turns it into milliseconds and FPS every eleventh call.
 */
using UnityEngine;

namespace XFramework
{
    public class FPS : MonoBehaviour
    {
        private int count;
        private float milliSecond;
        private float fps;
        float deltaTime;
        private GUIStyle _guiStyle;

        private void OnGUI()
        {
            if (_guiStyle == null)
            {
                _guiStyle = new GUIStyle();
                _guiStyle.normal.textColor = new Color(1, 0, 0);
                _guiStyle.fontSize = 40;
                _guiStyle.fontStyle = FontStyle.Bold;
            }
            // count runs 1 to 10 without refreshing and resets on reaching 11.
            if (++this.count > 10)
            {
                this.count = 0;
                this.milliSecond = this.deltaTime * 1000f;
                this.fps = 1f / this.deltaTime;
            }
            GUILayout.Label(string.Format(" {1:F1} FPS({0:0.0}ms)", this.milliSecond, this.fps), _guiStyle);
        }

        private void Update()
        {
            // Moves the average 10% toward the latest delta, for example 0.020 toward 0.010 gives
            // 0.019.
            this.deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;
        }
    }
}
