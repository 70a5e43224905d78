/*
 * Update counts frames. Once more than mUpdateInterval seconds of real time have passed since Init
 * or the last sample, it stores frames divided by elapsed time, e.g. 7 frames over 0.11 s give
 * about 63.6.
 */
using UnityEngine;

public class FPS  
{

    public float mUpdateInterval = 0.1f;
    double mLastInterval;// Last interval end time
    int mFrames = 0; // Frames over current interval
    float mfps;//当前帧率
    public void Init()
    {
        mLastInterval = Time.realtimeSinceStartup;
        mFrames = 0;
    }

    public void Update()
    {
        ++mFrames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > mLastInterval + mUpdateInterval)
        {
            mfps = (float)(mFrames / (timeNow - mLastInterval));
            mFrames = 0;
            mLastInterval = timeNow;
        }
    }

    public float Show()
    {
        return mfps;
    }
}
