/*
 * Drives one dropped item through its life: set_ItemDropPos places it and picks a random landing
 * point on a circle, Update lerps it there and plays a short squash-and-stretch, then it idles in
 * End until move_UIIcon sends it to a screen icon, where it hands itself to InGameItemManager.
 * ItemDestory switches to Destroy, which Update ignores, and removes both the item model and this
 * object. The state field alone decides which step Update runs each frame.
 */
using UnityEngine;
using System;

public class InGameItemControl : MonoBehaviour
{
    public enum State
    {
        Init = 0,
        Drop,
        EndEffect,
        MoveUI,
        End,
        Destroy,
    }
    public enum BoxType
    {
        None = 0,
        Normal,
        Gold,
    }

    Animation m_Ani;

    GameObject itemObj;

    GetItemData m_GetItemData;
    float m_fEndTime;
    float m_fRunTime;

    Vector3 m_StartPos;
    Vector3 m_EndPos;
    Vector3 m_AddPos;
    Vector3 m_UnitPos;

    State state = State.Init;

    float rndAngle;

    Quaternion QuatRotatePos;
    Quaternion QuatRotateEffect;

    /// <summary>
    /// Set by set_ItemDropPos; the other properties expose the timing and positions the update
    /// steps read and write.
    /// </summary>
    public GetItemData itemData { get { return m_GetItemData; } set { m_GetItemData = value; } }
    // Param Setting
    public float endTime { get { return m_fEndTime; } set { m_fEndTime = value; } }
    public float runTime { get { return m_fRunTime; } set { m_fRunTime = value; } }
    public Vector3 startPos { get { return m_StartPos; }set { m_StartPos = value; } }
    public Vector3 endPos { get { return m_EndPos; }set { m_EndPos = value; } }
    public Vector3 addPos { get { return m_AddPos; }set { m_AddPos = value; } }

    /// <summary>
    /// Setting Destroy first makes Update skip the item until Unity removes the objects at frame
    /// end.
    /// </summary>
    public void ItemDestory()
    {
        set_State(State.Destroy);

        if (itemObj != null)
        {
            Destroy(itemObj);
        }

        Destroy(gameObject);
    }

    void set_State(State _state)
    {
        state = _state;
    }

    public State get_State()
    {
        return state;
    }

    Vector3 movePos;
    float waitTime;
    Vector3 goldGetPos;
    Vector3 unitGetPos;

    // 시간에 비례해서 움직이기. 마지막 범위 근처에서 끝
    public void move_UIIcon(float _waitTime, Vector3 iconPos)
    {
        // Starts from the current world position and reaches iconPos 0.5 seconds after the given
        // wait.
        set_State(State.MoveUI);

        waitTime = _waitTime;
        startPos = transform.position;
        movePos = iconPos;

        runTime = 0.0f;
        endTime = 0.5f;
    }

    void update_MoveUI()
    {
        // Nothing moves while waiting; the frame the wait runs out is also spent waiting, so
        // motion starts the next frame.
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                waitTime = 0.0f;
            }
        }
        else
        {
            runTime += Time.deltaTime;

            transform.position = Vector3.Lerp(startPos, movePos, runTime / endTime);

            // Lerp clamps at the icon, so once runTime passes 0.5 s the distance is 0 and this
            // fires; coming within 5 units ends it earlier.
            if (Vector3.Distance(transform.position, movePos) <= 5.0f)
            {
                InGameItemManager.instance.set_RemoveAndGetItem(this);

                set_State(State.End);
            }
        }
    }

    public void Release()
    {
    }

    public void set_BoxTextureType(BoxType _type)
    {
        if(itemObj == null)
        {
            return;
        }

        // The texture path is built from the box texture name and the BoxType number; if the load
        // fails the material keeps its texture.
        string sTexture = string.Format(TextData.StatInfoText[7], TextData.BoxTexName, (int)_type);
        
        Texture texture = Resources.Load(sTexture) as Texture;
        if(texture != null)
        {
            UtilMain.ChangeMaterialTexture(itemObj, TextData.UnitMainText, texture);
        }
    }

    public void set_ItemDropPos(GameObject obj, Vector3 currentPos, Vector3 dropPos, Vector3 unitPos, float dropTime, Transform tr, GetItemData _itemData)
    {
        m_UnitPos = unitPos;
        // Height is randomised within ±25%, e.g. 20 becomes anything from 15 to 25.
        currentPos.y = UnityEngine.Random.Range(currentPos.y - (currentPos.y * 0.25f), currentPos.y + (currentPos.y * 0.25f));
        dropPos.x = UnityEngine.Random.Range(5, 15);

        // The horizontal offset is kept apart so startPos holds only the randomised height.
        addPos = new Vector3(currentPos.x, 0, currentPos.z);
        currentPos = new Vector3(0, currentPos.y, 0);

        itemData = _itemData;
        endTime = dropTime;

        itemObj = obj;
        itemObj.transform.parent = tr;
        itemObj.transform.position = currentPos + addPos + m_UnitPos;
        itemObj.transform.localScale = new Vector3(3, 3, 3);

        startPos = currentPos;
        endPos = dropPos;
        set_State(State.Drop);

        // 360 안 사이에서 나와야 함.
        rndAngle = UnityEngine.Random.Range(0.0f, 360.0f);

        m_Ani = obj.GetComponentInChildren<Animation>();
        if(m_Ani != null)
        {
            m_Ani.Play(TextData.DropAni);
            // With an animation the drop always takes 0.5 seconds, overriding dropTime.
            endTime = 0.5f;
        }

        // The integer Range excludes its upper bound, so the landing radius is 15 to 21.
        float pDisMin = UnityEngine.Random.Range(15, 22);

        m_StartPos = unitPos;

        // 원형그리기.
        QuatRotatePos = Quaternion.AngleAxis(rndAngle, Vector3.up);

        itemObj.transform.localRotation = QuatRotatePos;
        // The landing point lies at that radius in the random direction around startPos, at the
        // same height; angle 90 and radius 20 give (0, y, -20).
        endPos = QuatRotatePos * new Vector3(pDisMin, 0, 0);
        endPos = endPos + startPos;
    }

    void Update()
    {
        if (state == State.Destroy)
        {
            return;
        }

        if(state == State.Drop)
        {
            runTime += Time.deltaTime;

            itemObj.transform.position = Vector3.Lerp(startPos, endPos, runTime / endTime);

            // Lerp clamps, so the item already sits on endPos when this passes.
            if (runTime > endTime)
            {
                set_State(State.EndEffect);
                runTime = 0.0f;

                // With the defaults each of five steps lasts 0.5 / 5 = 0.1 s, and the stretch
                // shrinks by (3.05 - 3.0) / 5 = 0.01 per step.
                effectSliceTime = effectTotalTime / effectTotalCount;
                effectMinScale = (effectMaxScale - effectOriScale) / effectTotalCount;
                currentScale = new Vector3(effectOriScale, effectOriScale, effectOriScale);
            }
        }
        else if (state == State.EndEffect)
        {
            if(effectCurrentCount < effectTotalCount)
            {
                runTime += Time.deltaTime;

                // Even steps stretch x toward 3.05 minus 0.01 per step (3.05, 3.03, 3.01) while
                // easing y to 3; odd steps swap axes (y toward 3.04, then 3.02).
                if(effectCurrentCount % 2 == 0)
                {
                    currentScale.x = Mathf.Lerp(currentScale.x, effectMaxScale - (effectMinScale * effectCurrentCount), runTime / effectSliceTime);
                    currentScale.y = Mathf.Lerp(currentScale.y, effectOriScale, runTime / effectSliceTime);

                }
                else
                {
                    currentScale.x = Mathf.Lerp(currentScale.x, effectOriScale, runTime / effectSliceTime);
                    currentScale.y = Mathf.Lerp(currentScale.y, effectMaxScale - (effectMinScale * effectCurrentCount), runTime / effectSliceTime);
                }

                itemObj.transform.localScale = currentScale;

                if(runTime >= effectSliceTime)
                {
                    runTime = 0.0f;
                    // The counter is only ever incremented in this class, so the squash plays once
                    // per item.
                    ++effectCurrentCount;
                }
            }
            else
            {
                // Afterwards the scale snaps to exactly 3 to clear any leftover stretch.
                set_State(State.End);
                runTime = 0.0f;

                // 스케일 복구.
                itemObj.transform.localScale = new Vector3(effectOriScale, effectOriScale, effectOriScale);
            }
        }
        else if (state == State.End)
        {
        }
        else if (state == State.MoveUI)
        {
            update_MoveUI();
        }
    }

    Vector3 currentScale;
    Vector3 changeScale;

    int effectCurrentCount = 0;
    int effectTotalCount = 5;
    float effectMaxScale = 3.05f;
    float effectOriScale = 3.0f;
    float effectMinScale;
    float effectTotalTime = 0.5f;
    float effectSliceTime;
}
