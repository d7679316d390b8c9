/*
 * Shakes the camera by rotating it toward a point that steps 126 degrees around a circle each
 * unpaused frame, scaled by the strongest active request. Shake queues timed requests sorted by
 * amount, and Update applies the head until every request expires, then restores position and
 * rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraShake : MonoBehaviour
{

    public Transform camTransform;
    float shakeAmount = 0.7f;
    float delay = 0;

    //for rotate 2D shake
    List< ShakeData>    shakeList       = new List<ShakeData>();
    /// <summary>
    /// Holds radians, so the starting value is 2 radians.
    /// </summary>
    float               shakeAngle      = 2f;
    private Vector3 originalPos;

    private void Start()
    {
        if (camTransform == null)
        {
            camTransform = Camera.main.transform;
        }
        originalPos = camTransform.localPosition;
    }

    public void Shake( float _nSec, float _nAmount)
    {
        shakeList.Add(new ShakeData(_nSec,_nAmount));
        // Sorting in descending order keeps the largest amount at index 0, which is the amount
        // Update applies.
        shakeList.Sort((ShakeData _a, ShakeData _b) => { return _b.nAmount.CompareTo(_a.nAmount); });

        shakeAmount = shakeList[0].nAmount;
    }
    void Update()
    {
        if (shakeList.Count > 0  && TimeManager.instance.timeState != TimeState.GamePause)
        {
            // The angle repeats every 20 frames, since 20 × 126 = 7 × 360.
            shakeAngle = (shakeAngle +126 * Mathf.Deg2Rad) % (360 * Mathf.Deg2Rad);
            
             if (camTransform != null)
                {
                    // The rotation adds up from frame to frame and is only cleared once the list
                    // empties.
                    camTransform.localRotation *= Quaternion.Euler(Mathf.Cos(shakeAngle) * shakeAmount, Mathf.Sin(shakeAngle) * shakeAmount, 0);


                }
                else
                {
                    camTransform = Camera.main.transform;
                   
                }

            if (updateShakeData( Time.deltaTime))
                if (shakeList.Count > 0)
                {
                    shakeAmount = shakeList[0].nAmount;
                }
                else
                {
                    camTransform.localPosition = originalPos;
                    camTransform.localRotation = Quaternion.identity;
                    shakeAmount = 0;
                }
        }
    }
    bool updateShakeData(float _deltaTime)
    {
        bool _bNeedSort = false;
        // Walking backwards lets RemoveAt run without skipping elements.
        for (int i = shakeList.Count - 1; i >= 0; --i)
        {
            shakeList[i].nTime -= Time.deltaTime;
            if (shakeList[i].nTime <= 0)
            {
                // Only removing the head can change the strongest amount.
                if (i == 0)
                    _bNeedSort = true;
                shakeList.RemoveAt(i);
            }
        }
        return _bNeedSort;
    }
}
